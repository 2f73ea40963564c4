/*
 * Stand-in for the TWAIN bridge of the native ImageTools library (the TW_* functions that
 * Belveza.Imaging.TWAIN.TwainDLL calls) together with a scanner device and its driver: one data
 * source, "Image File Scanner", whose "paper" are the image files named in the environment variable
 * TWAIN_STANDIN_PAGES (paths separated by the platform's path separator). TW_Acquire copies each
 * page into the target directory as <prefix><NNNN><extension>; CAP_XFERCOUNT limits the number
 * of pages (-1: all). Capabilities keep the values set; TW_TestEnum lists the values the device offers.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#define PATHSEP ';'
#define DIRSEP "\\"
#else
#define EXPORT __attribute__((visibility("default")))
#define PATHSEP ':'
#define DIRSEP "/"
#endif

typedef struct { int ID; int ProtocolMajor; int ProtocolMinor; char Manufacturer[255]; char ProductName[255]; } TWAIN_DS;
typedef struct { int Count; int Fixed; int Elements[100]; } TWAIN_ENUM;

#define CAP_XFERCOUNT 0x0001
#define ICAP_PIXELTYPE 0x0101
#define ICAP_UNITS 0x0102
#define ICAP_XFERMECH 0x0103
#define ICAP_XRESOLUTION 0x1118
#define ICAP_YRESOLUTION 0x1119
#define ICAP_SUPPORTEDSIZES 0x1122
#define TWTY_FIX32 7

#define MAXCAPS 64
static int s_open = 0, s_selected = -1, s_ncaps = 0;
static struct { int id; int value; int type; } s_caps[MAXCAPS];

static int find_cap(int id)
{
	int i;
	for (i = 0; i < s_ncaps; i++)
		if (s_caps[i].id == id)
			return i;
	return -1;
}

static void set_cap(int id, int value, int type)
{
	int i = find_cap(id);
	if (i < 0 && s_ncaps < MAXCAPS) {
		i = s_ncaps++;
		s_caps[i].id = id;
	}
	if (i >= 0) {
		s_caps[i].value = value;
		s_caps[i].type = type;
	}
}

/* a float as TW_FIX32: whole part in the low word, 1/65536 fraction in the high word */
EXPORT int TW_FloatToCompatibleInt(float floater)
{
	int whole = (int)floater;
	int frac = (int)((floater - whole) * 65536.0f + 0.5f);
	return (whole & 0xFFFF) | (frac << 16);
}

static void defaults(void)
{
	s_ncaps = 0;
	set_cap(CAP_XFERCOUNT, -1, 1);
	set_cap(ICAP_PIXELTYPE, 0, 4);
	set_cap(ICAP_UNITS, 0, 4);
	set_cap(ICAP_XFERMECH, 1, 4);
	set_cap(ICAP_SUPPORTEDSIZES, 1, 4);
	set_cap(ICAP_XRESOLUTION, TW_FloatToCompatibleInt(200.0f), TWTY_FIX32);
	set_cap(ICAP_YRESOLUTION, TW_FloatToCompatibleInt(200.0f), TWTY_FIX32);
}

EXPORT int TW_Start(void *windowHandle)
{
	if (!s_open)
		defaults();
	s_open = 1;
	return 1;
}

EXPORT int TW_Stop(void)
{
	s_open = 0;
	s_selected = -1;
	return 1;
}

EXPORT int TW_QueryDataSource(int number, TWAIN_DS *ds)
{
	if (!s_open || number != 0)
		return 0;
	memset(ds, 0, sizeof(TWAIN_DS));
	ds->ID = 1;
	ds->ProtocolMajor = 1;
	ds->ProtocolMinor = 9;
	strcpy(ds->Manufacturer, "Stand-in");
	strcpy(ds->ProductName, "Image File Scanner");
	return 1;
}

EXPORT int TW_SelectDataSource(int number)
{
	if (!s_open || number != 0)
		return 0;
	s_selected = number;
	return 1;
}

EXPORT int TW_SetCap(int capId, int capPtr, int conType, int capFix2)
{
	if (!s_open)
		return 0;
	set_cap(capId, capPtr, conType);
	return 1;
}

/* current value of a capability (lngOpCode 2: get current) */
EXPORT int TW_Test(int lngCap, int lngOpCode, TWAIN_ENUM *te)
{
	int i = find_cap(lngCap);
	memset(te, 0, sizeof(TWAIN_ENUM));
	if (i < 0)
		return 0;
	te->Count = 1;
	if (s_caps[i].type == TWTY_FIX32) {
		te->Fixed = 1;
		te->Elements[0] = (short)(s_caps[i].value & 0xFFFF);
		te->Elements[1] = ((unsigned)s_caps[i].value >> 16) * 10 / 65536;	/* one decimal */
	} else
		te->Elements[0] = s_caps[i].value;
	return 1;
}

/* values the device offers: a list, or Count -1 with minimum, maximum and step */
EXPORT int TW_TestEnum(int lngCap, TWAIN_ENUM *te)
{
	int i;
	memset(te, 0, sizeof(TWAIN_ENUM));
	switch (lngCap) {
	case ICAP_XRESOLUTION:
	case ICAP_YRESOLUTION:
		te->Count = -1;
		te->Elements[0] = 50;
		te->Elements[1] = 600;
		te->Elements[2] = 25;
		return 1;
	case ICAP_PIXELTYPE:	/* BW, GRAY, RGB */
		te->Count = 3;
		break;
	case ICAP_UNITS:	/* inches .. pixels */
		te->Count = 6;
		break;
	case ICAP_XFERMECH:	/* native, file, memory */
		te->Count = 3;
		break;
	case ICAP_SUPPORTEDSIZES:	/* none, A4, B5, US letter, US legal */
		te->Count = 5;
		break;
	default:
		return 0;
	}
	for (i = 0; i < te->Count; i++)
		te->Elements[i] = i;
	return 1;
}

static int copy_file(const char *from, const char *to)
{
	char buf[65536];
	size_t n;
	int ok = 1;
	FILE *in = fopen(from, "rb"), *out;
	if (!in)
		return 0;
	out = fopen(to, "wb");
	if (!out) {
		fclose(in);
		return 0;
	}
	while ((n = fread(buf, 1, sizeof(buf), in)) > 0)
		if (fwrite(buf, 1, n, out) != n)
			ok = 0;
	fclose(in);
	if (fclose(out) != 0)
		ok = 0;
	return ok;
}

/* scans the pages into strTargetDir; returns 1 if at least one page was delivered and all were written */
EXPORT int TW_Acquire(int boolShowUI, int hwnd, const char *strTargetDir, int lpfnCallback, const char *strFilePrefix)
{
	const char *pages = getenv("TWAIN_STANDIN_PAGES");
	char *list, *page, *next, *ext;
	char target[4096];
	int count = 0, ok = 1, limit = -1, i;
	if (!s_open || s_selected < 0 || pages == NULL || *pages == 0)
		return 0;
	i = find_cap(CAP_XFERCOUNT);
	if (i >= 0)
		limit = s_caps[i].value;
	list = strdup(pages);
	for (page = list; page != NULL && ok && (limit < 0 || count < limit); page = next) {
		next = strchr(page, PATHSEP);
		if (next != NULL)
			*next++ = 0;
		if (*page == 0)
			continue;
		ext = strrchr(page, '.');
		count++;
		snprintf(target, sizeof(target), "%s%s%s%04d%s", strTargetDir, DIRSEP, strFilePrefix, count, ext != NULL && strchr(ext, DIRSEP[0]) == NULL ? ext : "");
		ok = copy_file(page, target);
	}
	free(list);
	return ok && count > 0;
}
