/*
 * Stand-in for the native SEAD sound engine ("sead"), imported by src/SEAD/API.cs.
 * It plays nothing. It keeps banks, sounds, categories, buses and bus effects in memory, so
 * that what the game reads back is what it set: a sound created from a bank gets a handle,
 * Play makes it PLAYING, Suspend PAUSED, Resume PLAYING again, Stop (or stopping/destroying its
 * bank) ends it, after which its handle reads INVALID. Elapsed time starts at the seek time given
 * to Play; a one-shot's grows while it plays, music's does not. No sound archive is read, so banks
 * report no sounds, and there are no categories or presets to list; music has one section, named
 * "loop", and one mode, named "default" (a one-shot sound has none).
 * A placeholder bank holds one word in place of a sound archive: "loop" for music, which plays
 * until it is stopped (play length 0); anything else ("once") for a one-shot sound, which plays for
 * ONCE_LENGTH seconds and then ends. The engine runs beside the game: seadStandInFrame, which is not
 * part of the engine's API, is called by the host once a frame before the frame runs, with the
 * frame's time, which it adds to the elapsed time of the one-shot sounds playing.
 * Marshaling follows API.cs: handles are UInt64, C# bool is a 4-byte int, strings are char*,
 * enums are int, results are 0 for success and -1 for failure.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define OK 0
#define NG (-1)
#define ZEROONE_SLOTS 16
#define LAYERS 16
#define PARAMS 64
#define ONCE_LENGTH 0.5f   /* seconds a one-shot sound plays */

enum { K_BANK = 1, K_SOUND, K_CATEGORY, K_BUS, K_EFFECT };
enum { ST_INVALID, ST_READY, ST_PLAYING, ST_PAUSED };   /* SEAD_SOUND_STATE */

typedef struct { int bar, beat, unit; } Timing;         /* API.Timing: three ints */

typedef struct Obj
{
	uint64_t h;           /* 0 = free slot; kind in the top byte, a never-reused serial below */
	int kind;
	uint64_t parent;      /* sound: its bank; effect: its bus */
	int number;           /* sound number, category/bus number, effect slot */
	int state;
	int loop;             /* bank: its sound is music; sound: it plays until stopped */
	float volume, pitch, pan, switchValue, lowpassValue, elapsed;
	float zeroone[ZEROONE_SLOTS];
	int panSmoothing, volumeSmoothing, lowpass;
	float x, y, z;
	/* music */
	int section, nextSection, mode, bypass, numParams;
	uint64_t nextMusic;
	float layerVolume[LAYERS];
	Timing timing;
	int paramId[PARAMS];
	float paramValue[PARAMS];
} Obj;

static Obj *objs;
static int numObjs;
static uint64_t serial;
static int active, suspended, layActive, effectPreset = -1;
static float listener[9];

static Obj *get(uint64_t h, int kind)
{
	if (h == 0) return NULL;
	for (int i = 0; i < numObjs; i++)
		if (objs[i].h == h && objs[i].kind == kind) return &objs[i];
	return NULL;
}

static Obj *create(int kind, uint64_t parent, int number)
{
	int i;
	for (i = 0; i < numObjs && objs[i].h != 0; i++) {}
	if (i == numObjs)
	{
		Obj *n = realloc(objs, sizeof(Obj) * (numObjs * 2 + 16));
		if (!n) return NULL;
		objs = n;
		memset(objs + numObjs, 0, sizeof(Obj) * (numObjs + 16));
		numObjs = numObjs * 2 + 16;
	}
	Obj *o = &objs[i];
	memset(o, 0, sizeof *o);
	o->h = ((uint64_t)kind << 56) | ++serial;
	o->kind = kind;
	o->parent = parent;
	o->number = number;
	o->volume = o->pitch = 1.0f;
	o->lowpassValue = 1.0f;
	for (int l = 0; l < LAYERS; l++) o->layerVolume[l] = 1.0f;
	return o;
}

/* Finds the category/bus/effect with this number under this parent, or makes it. */
static Obj *lookup(int kind, uint64_t parent, int number)
{
	for (int i = 0; i < numObjs; i++)
		if (objs[i].h && objs[i].kind == kind && objs[i].parent == parent && objs[i].number == number) return &objs[i];
	return create(kind, parent, number);
}

static int out(uint64_t *dest, Obj *o) { if (!o) return NG; *dest = o->h; return OK; }

/* Ends every sound of a bank. */
static void stopSounds(uint64_t bank)
{
	for (int i = 0; i < numObjs; i++)
		if (objs[i].h && objs[i].kind == K_SOUND && objs[i].parent == bank) objs[i].h = 0;
}

#define SOUND(h) Obj *s = get(h, K_SOUND); if (!s) return NG
#define SETF(name, field) int name(uint64_t h, float v) { SOUND(h); s->field = v; return OK; }
#define SETF2(name, field) int name(uint64_t h, float v, float fade) { SOUND(h); s->field = v; return OK; }
#define SETB(name, field) int name(uint64_t h, int v) { SOUND(h); s->field = v != 0; return OK; }
#define GETF(name, field) int name(uint64_t h, float *v) { SOUND(h); *v = s->field; return OK; }
#define MUSIC_I(name, field) int name(uint64_t h) { Obj *s = get(h, K_SOUND); return s ? s->field : 0; }

/* ---- engine ---- */
int seadInitialize(void *config, int numBanks, int enableMainRestrictedAudioPort, int enablePadSpeaker)
{
	active = 1;
	suspended = 0;
	return OK;
}
int seadRelease(void)
{
	free(objs);
	objs = NULL;
	numObjs = 0;
	active = suspended = layActive = 0;
	effectPreset = -1;
	return OK;
}
int seadIsActive(void) { return active; }
int seadIsSuspended(void) { return suspended; }
void seadSuspend(void) { suspended = 1; }
void seadResume(void) { suspended = 0; }

/* ---- banks ---- */
static Obj *bank(const char *word)
{
	Obj *b = create(K_BANK, 0, 0);
	if (b) b->loop = word && memcmp(word, "loop", 4) == 0;
	return b;
}
int seadCreateBank(uint64_t *dest, void *sab) { return out(dest, bank(sab)); }
int seadCreateStreamBank(uint64_t *dest, const char *filepath, int streamBufferSize, int streamCount, int isExternalStorage)
{
	char word[4] = { 0 };
	FILE *f = fopen(filepath, "rb");
	if (f)
	{
		if (fread(word, 1, sizeof word, f) != sizeof word) word[0] = 0;
		fclose(f);
	}
	return out(dest, bank(word));
}
int seadGetCategoryHandle(uint64_t *dest, int number) { return out(dest, lookup(K_CATEGORY, 0, number)); }
int seadGetBusHandle(uint64_t *dest, int number) { return out(dest, lookup(K_BUS, 0, number)); }
int seadSetEffectPreset(int number, float fadeTime) { effectPreset = number; return OK; }
int seadBankCreateSound(uint64_t h, uint64_t *dest, int number, int port)
{
	Obj *b = get(h, K_BANK);
	if (!b) return NG;
	int loop = b->loop;
	Obj *s = create(K_SOUND, h, number);
	if (!s) return NG;
	s->state = ST_READY;
	s->loop = loop;
	return out(dest, s);
}

/* The host, once a frame: the one-shot sounds playing play on for the frame's seconds, and end once they have
   played their length (not while suspended). */
void seadStandInFrame(float seconds)
{
	if (!active || suspended) return;
	for (int i = 0; i < numObjs; i++)
		if (objs[i].h && objs[i].kind == K_SOUND && objs[i].state == ST_PLAYING && !objs[i].loop
		    && (objs[i].elapsed += seconds) >= ONCE_LENGTH) objs[i].h = 0;
}
int seadBankDestroy(uint64_t h, int async)
{
	Obj *b = get(h, K_BANK);
	if (!b) return NG;
	stopSounds(h);
	b->h = 0;
	return OK;
}

/* ---- sounds ---- */
int seadSoundPlay(uint64_t h, float fadeInTime, float seekTime)
{
	SOUND(h);
	s->state = ST_PLAYING;
	s->elapsed = seekTime;
	return OK;
}
int seadSoundStop(uint64_t h, float fadeOutTime) { SOUND(h); s->h = 0; return OK; }
int seadSoundSuspend(uint64_t h, float fadeOutTime) { SOUND(h); if (s->state == ST_PLAYING) s->state = ST_PAUSED; return OK; }
int seadSoundResume(uint64_t h, float fadeInTime) { SOUND(h); if (s->state == ST_PAUSED) s->state = ST_PLAYING; return OK; }
SETF2(seadSoundSetVolume, volume)
SETF2(seadSoundSetPitch, pitch)
SETF2(seadSoundSetLowpassValue, lowpassValue)
SETF(seadSoundSetSwitchValue, switchValue)
SETB(seadSoundSetEnableLowpass, lowpass)
SETB(seadSoundSetPanSmoothing, panSmoothing)
SETB(seadSoundSetVolumeSmoothing, volumeSmoothing)
int seadSoundSetPanning(uint64_t h, float pan, float fadeTime) { SOUND(h); s->pan = pan; return OK; }
int seadSoundSetZeroOne(uint64_t h, int slot, float zeroone, float fadeTime)
{
	SOUND(h);
	if (slot < 0 || slot >= ZEROONE_SLOTS) return NG;
	s->zeroone[slot] = zeroone;
	return OK;
}
int seadSoundSetPosition(uint64_t h, float x, float y, float z, int isMove) { SOUND(h); s->x = x; s->y = y; s->z = z; return OK; }
int seadSoundGetState(uint64_t h) { Obj *s = get(h, K_SOUND); return s ? s->state : ST_INVALID; }
GETF(seadSoundGetElapsedTime, elapsed)
int seadSoundGetPlayLength(uint64_t h, float *dest) { SOUND(h); *dest = s->loop ? 0.0f : ONCE_LENGTH; return OK; }
GETF(seadSoundGetVolume, volume)
GETF(seadSoundGetPitch, pitch)
GETF(seadSoundGetSwitchValue, switchValue)

/* ---- categories ---- */
int seadGetCategoryInfo(void *pInfos, int *numInfos) { *numInfos = 0; return OK; }
int seadCategoryStop(uint64_t h, float fadeOutTime) { return get(h, K_CATEGORY) ? OK : NG; }
int seadCategorySuspend(uint64_t h, float fadeOutTime) { Obj *c = get(h, K_CATEGORY); if (!c) return NG; c->state = ST_PAUSED; return OK; }
int seadCategoryResume(uint64_t h, float fadeInTime) { Obj *c = get(h, K_CATEGORY); if (!c) return NG; c->state = ST_READY; return OK; }
int seadCategorySetVolume(uint64_t h, float vol, float fadeTime) { Obj *c = get(h, K_CATEGORY); if (!c) return NG; c->volume = vol; return OK; }

/* ---- buses and effects ---- */
int seadGetBusEffectHandle(uint64_t h, uint64_t *dest, int slot)
{
	if (!get(h, K_BUS)) return NG;
	return out(dest, lookup(K_EFFECT, h, slot));
}
int seadGetEffectPresetInfo(void *pInfos, int *pNumInfos) { *pNumInfos = 0; return OK; }
int seadEffectGetParameter(uint64_t h, float *dest, int param)
{
	Obj *e = get(h, K_EFFECT);
	if (!e) return NG;
	*dest = 0.0f;
	for (int i = 0; i < e->numParams; i++)
		if (e->paramId[i] == param) *dest = e->paramValue[i];
	return OK;
}
int seadEffectSetParameter(uint64_t h, int param, float value, float fadetime)
{
	Obj *e = get(h, K_EFFECT);
	if (!e) return NG;
	int i;
	for (i = 0; i < e->numParams && e->paramId[i] != param; i++) {}
	if (i == PARAMS) return NG;
	if (i == e->numParams) e->numParams++;
	e->paramId[i] = param;
	e->paramValue[i] = value;
	return OK;
}
int seadEffectResetParameters(uint64_t h, float fadetime) { Obj *e = get(h, K_EFFECT); if (!e) return NG; e->numParams = 0; return OK; }
int seadEffectGetAnalysisResult(uint64_t h, void *left, void *right) { return get(h, K_EFFECT) ? OK : NG; }
int seadEffectSetBypass(uint64_t h, int bypass) { Obj *e = get(h, K_EFFECT); if (!e) return NG; e->bypass = bypass != 0; return OK; }

/* ---- music (a sound with sections, modes and layers) ---- */
int seadMusicPlayFrom(uint64_t h, int sectionIndex, int modeIndex, float fadeInTime, float seekTime)
{
	SOUND(h);
	s->section = s->nextSection = sectionIndex;
	s->mode = modeIndex;
	return seadSoundPlay(h, fadeInTime, seekTime);
}
int seadMusicSetLayerVolume(uint64_t h, int index, float vol, float fadeTime)
{
	SOUND(h);
	if (index < 0 || index >= LAYERS) return NG;
	s->layerVolume[index] = vol;
	return OK;
}
int seadMusicSetNextSection(uint64_t h, int sectionIndex) { SOUND(h); s->nextSection = sectionIndex; return OK; }
int seadMusicSetNextSectionByName(uint64_t h, const char *sectionName) { SOUND(h); return NG; }
int seadMusicSetMode(uint64_t h, int modeIndex) { SOUND(h); s->mode = modeIndex; return OK; }
int seadMusicSetModeByName(uint64_t h, const char *modeName) { SOUND(h); return NG; }
int seadMusicBlendMode(uint64_t h, int modeIndex, float rate, float fadeTime) { SOUND(h); s->mode = modeIndex; return OK; }
int seadMusicBlendModeByName(uint64_t h, const char *modeName, float rate, float fadeTime) { SOUND(h); return NG; }
int seadMusicPlayFromTiming(uint64_t h, int bar, int beat, int unit, float fadeMusicalTime, int sectionIndex, int modeIndex)
{
	SOUND(h);
	s->timing.bar = bar; s->timing.beat = beat; s->timing.unit = unit;
	return seadMusicPlayFrom(h, sectionIndex, modeIndex, 0.0f, 0.0f);
}
int seadMusicJumpTo(uint64_t h, int sectionIndex, int bar, int beat, int unit)
{
	SOUND(h);
	s->section = s->nextSection = sectionIndex;
	s->timing.bar = bar; s->timing.beat = beat; s->timing.unit = unit;
	return OK;
}
int seadMusicSetNextSectionAndTiming(uint64_t h, int nextSectionIndex, int bar, int beat, int unit, float fadeInOffset, float fadeInTime, int useTransitionEffect)
{
	return seadMusicSetNextSection(h, nextSectionIndex);
}
int seadMusicSetNextSectionAndTimingByName(uint64_t h, const char *sectionName, int bar, int beat, int unit, float fadeInOffset, float fadeInTime, int useTransitionEffect)
{
	return seadMusicSetNextSectionByName(h, sectionName);
}
int seadMusicSyncTo(uint64_t h, int nextSectionIndex, float fadeInTime) { SOUND(h); s->section = s->nextSection = nextSectionIndex; return OK; }
int seadMusicSyncToByName(uint64_t h, const char *nextSectionName, float fadeInTime) { return seadMusicSetNextSectionByName(h, nextSectionName); }
int seadMusicSetNextMusic(uint64_t h, uint64_t targetMusicHandle, int sectionIndex, int modeIndex)
{
	SOUND(h);
	if (!get(targetMusicHandle, K_SOUND)) return NG;
	s->nextMusic = targetMusicHandle;
	return OK;
}
float seadMusicGetPlaySec(uint64_t h) { Obj *s = get(h, K_SOUND); return s ? s->elapsed : 0.0f; }
float seadMusicGetTransitionPlaySec(uint64_t h) { return 0.0f; }
int seadMusicGetTransitionState(uint64_t h) { return 0; }   /* TRANSITION_STATE_INVALID */
int seadMusicGetModeState(uint64_t h) { return get(h, K_SOUND) ? 1 : 0; }   /* MODE_STATE_READY / INVALID */
MUSIC_I(seadMusicGetSectionIndex, section)
MUSIC_I(seadMusicGetNextSectionIndex, nextSection)
MUSIC_I(seadMusicGetModeIndex, mode)
Timing seadMusicGetJust(uint64_t h) { Obj *s = get(h, K_SOUND); Timing t = { 0, 0, 0 }; return s ? s->timing : t; }
Timing seadMusicGetNear(uint64_t h) { return seadMusicGetJust(h); }
int seadMusicGetUnitPerBeat(uint64_t h) { return 0; }
int seadMusicGetUnitPerBar(uint64_t h) { return 0; }
float seadMusicGetTempo(uint64_t h) { return 0.0f; }
float seadMusicGetMusicalTime(uint64_t h) { return 0.0f; }
/* Music (a sound of a "loop" bank) has one section and one mode; a one-shot sound has none. */
int seadGetNumSections(uint64_t h) { Obj *s = get(h, K_SOUND); return s && s->loop ? 1 : 0; }
int seadGetNumModes(uint64_t h) { return seadGetNumSections(h); }
int seadGetNumLayers(uint64_t h) { return 0; }
static int musicName(uint64_t h, char *outName, int index, const char *name)
{
	if (index < 0 || index >= seadGetNumSections(h)) return NG;
	strcpy(outName, name);
	return OK;
}
int seadGetSectionName(uint64_t h, char *outName, int index) { return musicName(h, outName, index, "loop"); }
int seadGetModeName(uint64_t h, char *outName, int index) { return musicName(h, outName, index, "default"); }

/* ---- Lay (3D) ---- */
int seadLayInitialize(void) { layActive = 1; return OK; }
void seadLayRelease(void) { layActive = 0; }
int seadLayIsActive(void) { return layActive; }
int seadLayListenerSetTransformation(float posx, float posy, float posz, float dirx, float diry, float dirz,
                                     float upx, float upy, float upz, int isMove)
{
	float v[9] = { posx, posy, posz, dirx, diry, dirz, upx, upy, upz };
	memcpy(listener, v, sizeof v);
	return OK;
}
int seadLayCreateDynamicSoundObject(uint64_t *dest, uint64_t hBank, int soundnumber)
{
	return seadBankCreateSound(hBank, dest, soundnumber, 0);
}
