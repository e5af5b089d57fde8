/* Stand-in for the Waves audio driver, MaxxAudioAPOShell64.dll: the nine WavesFX_* exports over a
 * preset table (output mode x sound mode) read from the file that VALTELIO_MAXXAUDIO_PRESETS names.
 * Every change is written back to that file and reported to the registered callback.
 * File lines: "active <output> <sound>" and "preset <output> <sound> <type> [<parameter>=<value> ...]". */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_PRESETS 64
#define MAX_PARAMETERS 8
#define MODE_CURRENT -1

typedef void (*preset_changed_callback)(void *user_data);

struct preset {
    int output, sound;
    unsigned type;
    int parameter_count;
    unsigned ids[MAX_PARAMETERS];
    double values[MAX_PARAMETERS];
};

struct wavesfx {
    char file[4096];
    int active_output, active_sound;
    int preset_count;
    struct preset presets[MAX_PRESETS];
    preset_changed_callback callback;
    void *user_data;
};

static int load(struct wavesfx *w)
{
    char line[1024];
    FILE *f = fopen(w->file, "r");

    if (!f)
        return 0;
    while (fgets(line, sizeof(line), f)) {
        struct preset *p = &w->presets[w->preset_count];
        char *token;
        int used;

        if (sscanf(line, "active %d %d", &w->active_output, &w->active_sound) == 2)
            continue;
        if (w->preset_count == MAX_PRESETS || sscanf(line, "preset %d %d %u%n", &p->output, &p->sound, &p->type, &used) != 3)
            continue;
        for (token = strtok(line + used, " \t\r\n"); token && p->parameter_count < MAX_PARAMETERS; token = strtok(NULL, " \t\r\n"))
            if (sscanf(token, "%u=%lf", &p->ids[p->parameter_count], &p->values[p->parameter_count]) == 2)
                p->parameter_count++;
        w->preset_count++;
    }
    fclose(f);
    return 1;
}

static void save_and_notify(struct wavesfx *w)
{
    FILE *f = fopen(w->file, "w");
    int i, j;

    if (f) {
        fprintf(f, "active %d %d\n", w->active_output, w->active_sound);
        for (i = 0; i < w->preset_count; i++) {
            struct preset *p = &w->presets[i];
            fprintf(f, "preset %d %d %u", p->output, p->sound, p->type);
            for (j = 0; j < p->parameter_count; j++)
                fprintf(f, " %u=%g", p->ids[j], p->values[j]);
            fprintf(f, "\n");
        }
        fclose(f);
    }
    if (w->callback)
        w->callback(w->user_data);
}

static struct preset *find(struct wavesfx *w, int output, int sound)
{
    int i;

    if (output == MODE_CURRENT)
        output = w->active_output;
    if (sound == MODE_CURRENT)
        sound = w->active_sound;
    for (i = 0; i < w->preset_count; i++)
        if (w->presets[i].output == output && w->presets[i].sound == sound)
            return &w->presets[i];
    return NULL;
}

void *WavesFX_Initialize(const char *init)
{
    const char *file = getenv("VALTELIO_MAXXAUDIO_PRESETS");
    struct wavesfx *w;

    if (!init || strncmp(init, "APORenderGFX", 12) != 0 || !file || strlen(file) >= sizeof(w->file))
        return NULL;
    w = calloc(1, sizeof(*w));
    if (!w)
        return NULL;
    strcpy(w->file, file);
    if (!load(w)) {
        free(w);
        return NULL;
    }
    return w;
}

int WavesFX_Uninitialize(struct wavesfx *w)
{
    free(w);
    return 1;
}

int WavesFX_Preset_GetCount(struct wavesfx *w, int *output_count, int *sound_count)
{
    int i;

    *output_count = *sound_count = 0;
    for (i = 0; i < w->preset_count; i++) {
        if (w->presets[i].output >= *output_count)
            *output_count = w->presets[i].output + 1;
        if (w->presets[i].sound >= *sound_count)
            *sound_count = w->presets[i].sound + 1;
    }
    return 1;
}

int WavesFX_Preset_GetActive(struct wavesfx *w, int *output, int *sound)
{
    *output = w->active_output;
    *sound = w->active_sound;
    return 1;
}

int WavesFX_Preset_SetActive(struct wavesfx *w, int output, int sound)
{
    struct preset *p = find(w, output, sound);

    if (!p)
        return 0;
    w->active_output = p->output;
    w->active_sound = p->sound;
    save_and_notify(w);
    return 1;
}

int WavesFX_Preset_GetType(struct wavesfx *w, int output, int sound, unsigned *type)
{
    struct preset *p = find(w, output, sound);

    if (!p)
        return 0;
    *type = p->type;
    return 1;
}

int WavesFX_Preset_SetType(struct wavesfx *w, int output, int sound, unsigned type)
{
    struct preset *p = find(w, output, sound);

    if (!p)
        return 0;
    p->type = type;
    save_and_notify(w);
    return 1;
}

int WavesFX_Preset_GetParameter(struct wavesfx *w, unsigned id, double *value, int output, int sound)
{
    struct preset *p = find(w, output, sound);
    int i;

    for (i = 0; p && i < p->parameter_count; i++) {
        if (p->ids[i] == id) {
            *value = p->values[i];
            return 1;
        }
    }
    return 0;
}

int WavesFX_Preset_RegisterChangeNotification(struct wavesfx *w, preset_changed_callback callback, void *user_data)
{
    w->callback = callback;
    w->user_data = user_data;
    return 1;
}
