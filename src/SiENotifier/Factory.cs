/*
 * Maps keys to creator delegates, so a caller can build an instance of whichever concrete type was
 * registered under a given key. The list is created lazily on the first Register. Registering the
 * same key twice makes SortedList.Add throw. Create returns default(GeneralProduct) for an unknown
 * key.
 */
using System.Collections.Generic;

namespace SiENotifier 
{
    public struct Factory<KeyType, GeneralProduct>
    {
        private delegate GeneralProduct CreateFunctor();
        private SortedList<KeyType, CreateFunctor> m_mapProducts;

        public void Register<SpecificProduct>(KeyType key) where SpecificProduct : GeneralProduct, new()
        {
            if (m_mapProducts == null)
            {
                m_mapProducts = new SortedList<KeyType, CreateFunctor>();
            }
            CreateFunctor funcCreate = new CreateFunctor(this.Creator<SpecificProduct>);
            m_mapProducts.Add(key, funcCreate);
        }

        public GeneralProduct Create(KeyType key)
        {
            CreateFunctor funcCreate;
            if (m_mapProducts.ContainsKey(key))
            {
                funcCreate = m_mapProducts[key];
                return funcCreate();
            }
            return default(GeneralProduct);
        }

        private GeneralProduct Creator<SpecificProduct>() where SpecificProduct : GeneralProduct, new()
        {
            return new SpecificProduct();
        }
    }
}
