/* Stand-in for WinMM.dll's PlaySound, with which the pre-audio client's player plays and stops WAV
   files (022 Tools/Audio/WSound.cs: PlaySound(name, module, flags)). It plays a PCM WAV file on the
   default device of Debian's ALSA library (package libasound2): SND_ASYNC plays on a thread of its
   own, otherwise the call returns when the sound has ended; a NULL name or SND_PURGE stops what plays;
   a new sound stops the one before. As PlaySound, it returns FALSE (0) when the sound cannot be played
   (no such file, not PCM, no device, a sound from memory). Backslashes in the file name are read as
   path separators.
   Build: gcc -shared -fPIC -o libWinMM.so WinMM.c -lasound -lpthread */
#include <alsa/asoundlib.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SND_ASYNC 0x0001
#define SND_MEMORY 0x0004
#define SND_PURGE 0x0040

struct sound
{
    snd_pcm_t *pcm;
    unsigned char *data;
    snd_pcm_uframes_t frames;
    int frameBytes;
};

static pthread_t player;
static int playing;
static volatile int stopRequested;

static unsigned int le(const unsigned char *b, int n)
{
    unsigned int v = 0;
    for (int i = n - 1; i >= 0; i--)
        v = (v << 8) | b[i];
    return v;
}

/* reads the fmt and data chunks of a RIFF WAVE file and opens the device for its format */
static int load(const char *name, struct sound *s)
{
    unsigned char header[12], chunk[8], fmt[16];
    int haveFormat = 0;
    FILE *f = fopen(name, "rb");
    if (f == NULL)
    {
        /* the Windows path separators the client writes (Mono's MONO_IOMAP maps them for managed code) */
        char *path = strdup(name);
        for (char *c = path; *c; c++)
            if (*c == '\\')
                *c = '/';
        f = fopen(path, "rb");
        free(path);
        if (f == NULL)
            return 0;
    }
    if (fread(header, 1, 12, f) != 12 || memcmp(header, "RIFF", 4) || memcmp(header + 8, "WAVE", 4))
    {
        fclose(f);
        return 0;
    }
    while (fread(chunk, 1, 8, f) == 8)
    {
        unsigned int size = le(chunk + 4, 4);
        if (!memcmp(chunk, "fmt ", 4) && size >= 16)
        {
            if (fread(fmt, 1, 16, f) != 16)
                break;
            fseek(f, size - 16 + (size & 1), SEEK_CUR);
            haveFormat = 1;
        }
        else if (!memcmp(chunk, "data", 4) && haveFormat)
        {
            unsigned int channels = le(fmt + 2, 2), rate = le(fmt + 4, 4), bits = le(fmt + 14, 2);
            if (le(fmt, 2) != 1 || channels == 0 || (bits != 8 && bits != 16))
                break;
            s->frameBytes = channels * bits / 8;
            s->data = malloc(size);
            s->frames = fread(s->data, 1, size, f) / s->frameBytes;
            fclose(f);
            if (snd_pcm_open(&s->pcm, "default", SND_PCM_STREAM_PLAYBACK, 0) < 0)
                return 0;
            if (snd_pcm_set_params(s->pcm, bits == 8 ? SND_PCM_FORMAT_U8 : SND_PCM_FORMAT_S16_LE,
                                   SND_PCM_ACCESS_RW_INTERLEAVED, channels, rate, 1, 500000) < 0)
            {
                snd_pcm_close(s->pcm);
                return 0;
            }
            return 1;
        }
        else
            fseek(f, size + (size & 1), SEEK_CUR);
    }
    fclose(f);
    return 0;
}

static void play(struct sound *s)
{
    snd_pcm_uframes_t done = 0;
    while (done < s->frames && !stopRequested)
    {
        snd_pcm_uframes_t part = s->frames - done < 1024 ? s->frames - done : 1024;
        snd_pcm_sframes_t written = snd_pcm_writei(s->pcm, s->data + done * s->frameBytes, part);
        if (written < 0)
            written = snd_pcm_recover(s->pcm, written, 0) < 0 ? -1 : 0;
        if (written < 0)
            break;
        done += written;
    }
    if (stopRequested)
        snd_pcm_drop(s->pcm);
    else
        snd_pcm_drain(s->pcm);
    snd_pcm_close(s->pcm);
    free(s->data);
    free(s);
}

static void *run(void *sound)
{
    play(sound);
    return NULL;
}

static void stopPlaying(void)
{
    if (playing)
    {
        stopRequested = 1;
        pthread_join(player, NULL);
        playing = 0;
        stopRequested = 0;
    }
}

int PlaySound(const char *name, int module, int flags)
{
    struct sound *s;
    stopPlaying();
    if (name == NULL || (flags & SND_PURGE))
        return 1;
    if (flags & SND_MEMORY)
        return 0;
    s = calloc(1, sizeof *s);
    if (!load(name, s))
    {
        free(s->data);
        free(s);
        return 0;
    }
    if (flags & SND_ASYNC)
    {
        playing = pthread_create(&player, NULL, run, s) == 0;
        if (!playing)
        {
            snd_pcm_close(s->pcm);
            free(s->data);
            free(s);
        }
        return playing;
    }
    play(s);
    return 1;
}
