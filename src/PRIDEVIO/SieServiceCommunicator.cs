/*
 * Sends a text request to a named native pipe endpoint and collects the reply. Reply chunks come
 * back through a callback that appends them to one shared buffer, which is read when the native
 * call returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace PRIDEVIO
{
    class SieServiceCommunicator
    {
        /// <summary>
        /// This buffer is shared by both requests and the callback, so calls must not overlap on
        /// one instance.
        /// </summary>
        StringBuilder m_buf = new StringBuilder();

        /// <summary>
        /// send request to Service, and get reply.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public string GetReplyTo(string request)
        {
            // Empties the buffer so the reply holds nothing from the previous request.
            m_buf.Remove(0, m_buf.Length);
            

            GCHandle pinnedfunc;
            SiENativeImports.ProcessRelpyDelegate func = new SiENativeImports.ProcessRelpyDelegate(GetReplyFromService);
            // The handle keeps the delegate reachable while native code may call it.
            pinnedfunc = GCHandle.Alloc(func);
            SiENativeImports.SieSendPipeRequest("service", request, func, System.IntPtr.Zero);
            // Once the handle is freed, the callback must no longer be invoked. Only chunks
            // delivered before the call returns appear in the result.
            pinnedfunc.Free();
            return m_buf.ToString();
        }


        /// <summary>
        /// recving reply from service
        /// </summary>
        /// <param name="replyChunk"></param>
        /// <param name="charCount"></param>
        /// <param name="paramFromCaller"></param>
        void GetReplyFromService(string replyChunk, int charCount, IntPtr paramFromCaller)
        {
            // Chunks are joined in the order they arrive.
            m_buf.Append(replyChunk);
        }


        //========================================================================

        /// <summary>
        /// send request to notifier, and get reply.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public string SendMessageToNotifier(string request)
        {
            // Same flow as GetReplyTo, except that the target is "notifier".
            m_buf.Remove(0, m_buf.Length);


            GCHandle pinnedfunc;
            SiENativeImports.ProcessRelpyDelegate func = new SiENativeImports.ProcessRelpyDelegate(GetReplyFromService);
            pinnedfunc = GCHandle.Alloc(func);
            SiENativeImports.SieSendPipeRequest("notifier", request, func, System.IntPtr.Zero);
            pinnedfunc.Free();
            return m_buf.ToString();
        }
    }
}
