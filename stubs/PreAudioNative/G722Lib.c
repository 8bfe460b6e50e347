/* Stand-in for G722Lib.dll, the native G.722 codec of the pre-audio client (022 Tools/Wrapper.cs:
   Init, PcmToG722, G722ToPcm, cdecl). It hands the work on to the G.722 codec of Debian's spandsp
   (package libspandsp2), at 64 kbit/s: two 16-bit samples (little-endian) make one byte. Init starts
   a new encoder and decoder; their state is kept between calls. PcmToG722 returns the bytes made,
   G722ToPcm the samples made.
   Build: gcc -shared -fPIC -o libG722Lib.so G722Lib.c -lspandsp */
#include <stdint.h>
#include <stddef.h>
#include <spandsp/telephony.h>
#include <spandsp/g722.h>

static g722_encode_state_t *encoder;
static g722_decode_state_t *decoder;

int Init(void)
{
    if (encoder != NULL)
        g722_encode_free(encoder);
    if (decoder != NULL)
        g722_decode_free(decoder);
    encoder = g722_encode_init(NULL, 64000, 0);
    decoder = g722_decode_init(NULL, 64000, 0);
    return encoder != NULL && decoder != NULL ? 0 : -1;
}

int PcmToG722(const uint8_t *pcmIn, int samples, uint8_t *g722Out)
{
    if (encoder == NULL && Init() != 0)
        return -1;
    return g722_encode(encoder, g722Out, (const int16_t *)pcmIn, samples);
}

int G722ToPcm(const uint8_t *g722In, int bytes, uint8_t *pcmOut)
{
    if (decoder == NULL && Init() != 0)
        return -1;
    return g722_decode(decoder, (int16_t *)pcmOut, g722In, bytes);
}
