/* Stand-in for the macro-key utility's MacroKeyDll64.dll: GetProfileCount, GetProfileInfo,
 * GetCurrentProfile and SetCurrentProfile over the profile list in the file that
 * VALTELIO_MACROKEY_PROFILES names. File lines: "current <id>", then "<id> <name>" a profile;
 * SetCurrentProfile writes the file back. A profile is a 32-bit ID and 20 UTF-16 characters. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_PROFILES 32
#define NAME_LENGTH 20

struct profile_info {
    uint32_t id;
    uint16_t name[NAME_LENGTH];
};

struct profile {
    uint32_t id;
    char name[64];
};

static uint32_t current_id;
static int profile_count;
static struct profile profiles[MAX_PROFILES];

static int load(void)
{
    const char *file = getenv("VALTELIO_MACROKEY_PROFILES");
    char line[256];
    FILE *f = file ? fopen(file, "r") : NULL;

    profile_count = 0;
    current_id = UINT32_MAX;
    if (!f)
        return 0;
    while (fgets(line, sizeof(line), f)) {
        struct profile *p = &profiles[profile_count];

        if (sscanf(line, "current %u", &current_id) == 1)
            continue;
        if (profile_count < MAX_PROFILES && sscanf(line, "%u %63[^\r\n]", &p->id, p->name) == 2)
            profile_count++;
    }
    fclose(f);
    return 1;
}

static int save(void)
{
    FILE *f = fopen(getenv("VALTELIO_MACROKEY_PROFILES"), "w");
    int i;

    if (!f)
        return 0;
    fprintf(f, "current %u\n", current_id);
    for (i = 0; i < profile_count; i++)
        fprintf(f, "%u %s\n", profiles[i].id, profiles[i].name);
    fclose(f);
    return 1;
}

/* Names are ASCII in the data file; each byte becomes one UTF-16 unit. */
static void fill(const struct profile *p, struct profile_info *info)
{
    int i;

    memset(info, 0, sizeof(*info));
    info->id = p->id;
    for (i = 0; i < NAME_LENGTH - 1 && p->name[i]; i++)
        info->name[i] = (unsigned char)p->name[i];
}

int GetProfileCount(void)
{
    load();
    return profile_count;
}

int GetProfileInfo(int index, struct profile_info *info)
{
    if (!load() || index < 0 || index >= profile_count)
        return 0;
    fill(&profiles[index], info);
    return 1;
}

int GetCurrentProfile(struct profile_info *info)
{
    int i;

    if (!load())
        return 0;
    for (i = 0; i < profile_count; i++) {
        if (profiles[i].id == current_id) {
            fill(&profiles[i], info);
            return 1;
        }
    }
    return 0;
}

int SetCurrentProfile(uint32_t id)
{
    int i;

    if (!load())
        return 0;
    for (i = 0; i < profile_count; i++) {
        if (profiles[i].id == id) {
            current_id = id;
            return save();
        }
    }
    return 0;
}
