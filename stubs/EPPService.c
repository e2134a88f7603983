/* Stand-in for the service's EPPService.dll (built as libEPPService.so): the product's name,
 * version and service name, from the settings SIE_APPLICATION_NAME, SIE_VERSION and
 * SIE_SERVICE_NAME. The strings are UTF-16 in malloc'd memory, which the runtime frees. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

static uint16_t *setting(const char *name, const char *fallback)
{
    const char *value = getenv(name);
    if (!value || !*value)
        value = fallback;
    uint16_t *text = malloc((strlen(value) + 1) * sizeof(uint16_t)), *out = text;
    for (const unsigned char *in = (const unsigned char *)value; *in; out++) {
        /* UTF-8 to UTF-16, for the one- to three-byte forms */
        if (*in >= 0xE0 && in[1] && in[2]) {
            *out = ((in[0] & 0x0F) << 12) | ((in[1] & 0x3F) << 6) | (in[2] & 0x3F);
            in += 3;
        } else if (*in >= 0xC0 && in[1]) {
            *out = ((in[0] & 0x1F) << 6) | (in[1] & 0x3F);
            in += 2;
        } else
            *out = *in++;
    }
    *out = 0;
    return text;
}

uint16_t *SiEGetApplicationName(void) { return setting("SIE_APPLICATION_NAME", "Device Control"); }
uint16_t *SiEGetVersion(void) { return setting("SIE_VERSION", "1.0.0.0"); }
uint16_t *SiEGetServiceName(void) { return setting("SIE_SERVICE_NAME", "sieservice"); }
