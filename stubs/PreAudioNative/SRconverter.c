/* Stand-in for SRconverter.dll, the native sample-rate converter of the pre-audio client (022
   Tools/SRConverter.cs: Init, Convert, Dispose). It hands the work on to Debian's libsamplerate
   (package libsamplerate0). Init keeps the caller's pinned buffers (nIn input samples, nOut output
   samples, mono, values in [-1, 1)); every Convert turns the nIn samples of the input buffer into
   exactly nOut samples of the output buffer at the ratio nOut / nIn, keeping the filter state between
   calls (the filter's delay comes out as silence at the start); Dispose frees the converter.
   Build: gcc -shared -fPIC -o libSRconverter.so SRconverter.c -lsamplerate */
#include <samplerate.h>
#include <stdlib.h>
#include <string.h>

static SRC_STATE *state;
static double *bufferIn, *bufferOut;
static unsigned int countIn, countOut;
static float *floatIn, *floatOut;
/* output made but not handed out yet */
static float *pending;
static long pendingCount, pendingSize;

int Dispose(void)
{
    if (state != NULL)
        src_delete(state);
    state = NULL;
    free(floatIn);
    free(floatOut);
    free(pending);
    floatIn = floatOut = pending = NULL;
    pendingCount = pendingSize = 0;
    return 0;
}

int Init(double *in, double *out, unsigned int nIn, unsigned int nOut)
{
    int error = 0;
    Dispose();
    if (in == NULL || out == NULL || nIn == 0 || nOut == 0)
        return 0;
    state = src_new(SRC_SINC_MEDIUM_QUALITY, 1, &error);
    if (state == NULL)
        return 0;
    bufferIn = in;
    bufferOut = out;
    countIn = nIn;
    countOut = nOut;
    floatIn = malloc(sizeof(float) * nIn);
    /* room for one call's output and the converter's rounding */
    floatOut = malloc(sizeof(float) * (nOut + 16));
    pendingSize = 4 * (long)nOut + 64;
    pending = malloc(sizeof(float) * pendingSize);
    return floatIn != NULL && floatOut != NULL && pending != NULL;
}

int Convert(void)
{
    SRC_DATA data;
    long used = 0;
    unsigned int i;
    if (state == NULL)
        return -1;
    for (i = 0; i < countIn; i++)
        floatIn[i] = (float)bufferIn[i];
    while (used < (long)countIn)
    {
        memset(&data, 0, sizeof data);
        data.data_in = floatIn + used;
        data.input_frames = countIn - used;
        data.data_out = floatOut;
        data.output_frames = countOut + 16;
        data.src_ratio = (double)countOut / countIn;
        if (src_process(state, &data) != 0)
            return -1;
        used += data.input_frames_used;
        if (pendingCount + data.output_frames_gen > pendingSize)
        {
            pendingSize = 2 * (pendingCount + data.output_frames_gen);
            pending = realloc(pending, sizeof(float) * pendingSize);
            if (pending == NULL)
                return -1;
        }
        memcpy(pending + pendingCount, floatOut, sizeof(float) * data.output_frames_gen);
        pendingCount += data.output_frames_gen;
        if (data.input_frames_used == 0 && data.output_frames_gen == 0)
            break;
    }
    /* hand out exactly countOut samples: silence in front while the filter fills */
    long missing = (long)countOut > pendingCount ? (long)countOut - pendingCount : 0;
    for (i = 0; i < missing; i++)
        bufferOut[i] = 0.0;
    for (i = missing; i < countOut; i++)
        bufferOut[i] = pending[i - missing];
    long handed = countOut - missing;
    memmove(pending, pending + handed, sizeof(float) * (pendingCount - handed));
    pendingCount -= handed;
    return 0;
}
