/* Stand-in for the Win32 functions the kernel calls (user32.dll, gdi32.dll), reached through Mono's
   P/Invoke and dllmap (src/ComponentKernelNET.dll.config). Handles are pointers. Icon copies are
   objects of this library; other GDI objects (System.Drawing's) are only marked deleted. Popup menus
   keep their items in memory. TrackPopupMenu stands in for the user: it picks the item set by
   StubSetPopupMenuChoice and keeps a copy of the menu it showed for the StubGetLastPopupMenu* hooks.
   Build: gcc -shared -fPIC -O2 -o libwin32stub.so win32stub.c */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define MF_GRAYED 0x1u
#define MF_DISABLED 0x2u
#define MF_BITMAP 0x4u
#define MF_POPUP 0x10u
#define MF_OWNERDRAW 0x100u
#define MF_BYPOSITION 0x400u
#define MF_SEPARATOR 0x800u
#define MFS_DEFAULT 0x1000u
#define TPM_RETURNCMD 0x100u

typedef struct { int32_t x, y; } POINT;
/* A menu item; in a copy of a tracked menu, a popup's id is the number of entries of its submenu
   that follow it (depth first). */
typedef struct { uintptr_t id; unsigned flags; uint16_t *text; } Item;
typedef struct Menu { struct Menu *next; int count; Item *items; } Menu;
/* An icon copy (the handle is the node) or a deleted foreign GDI object (key). */
typedef struct Node { struct Node *next; void *key; } Node;

static Node *icons, *deleted;
static Menu *menus;
static POINT cursor;
static unsigned choice;
static Item *last;
static int lastCount;

static uint16_t *wdup(const uint16_t *s)
{
    size_t n = 0;
    uint16_t *d;
    if (!s) return NULL;
    while (s[n]) n++;
    d = malloc((n + 1) * sizeof *d);
    memcpy(d, s, (n + 1) * sizeof *d);
    return d;
}

static Node **nodeSlot(Node **p, void *h, int byKey)
{
    while (*p && (byKey ? (*p)->key : (void *)*p) != h) p = &(*p)->next;
    return p;
}

static Menu **menuSlot(void *h)
{
    Menu **p = &menus;
    while (*p && *p != h) p = &(*p)->next;
    return p;
}

static Menu *menuOf(void *h) { return *menuSlot(h); }

/* By position: this menu's item. By command: searched depth first through live submenus. */
static Item *find(Menu *m, unsigned item, unsigned flags)
{
    int i;
    Item *r;
    if (flags & MF_BYPOSITION) return item < (unsigned)m->count ? &m->items[item] : NULL;
    for (i = 0; i < m->count; i++) {
        Item *it = &m->items[i];
        if (it->flags & MF_POPUP) {
            if (menuOf((void *)it->id) && (r = find((Menu *)it->id, item, flags))) return r;
        } else if (!(it->flags & MF_SEPARATOR) && it->id == item) return it;
    }
    return NULL;
}

int DeleteObject(void *h)
{
    Node *d;
    if (!h || *nodeSlot(&deleted, h, 1)) return 0;
    d = malloc(sizeof *d);
    d->key = h;
    d->next = deleted;
    deleted = d;
    return 1;
}

void *CopyIcon(void *h)
{
    Node *c, *src = *nodeSlot(&icons, h, 0);
    if (!h) return NULL;
    c = malloc(sizeof *c);
    c->key = src ? src->key : h;
    c->next = icons;
    icons = c;
    return c;
}

int DestroyIcon(void *h)
{
    Node **p = nodeSlot(&icons, h, 0), *c = *p;
    if (!c) return 0;
    *p = c->next;
    free(c);
    return 1;
}

void *CreatePopupMenu(void)
{
    Menu *m = calloc(1, sizeof *m);
    m->next = menus;
    return menus = m;
}

int AppendMenuW(void *h, unsigned flags, uintptr_t id, const uint16_t *text)
{
    Menu *m = menuOf(h);
    Item *it;
    if (!m || ((flags & MF_POPUP) && !menuOf((void *)id))) return 0;
    m->items = realloc(m->items, (m->count + 1) * sizeof *it);
    it = &m->items[m->count++];
    it->id = id;
    it->flags = flags & ~MF_BYPOSITION;
    it->text = flags & (MF_BITMAP | MF_OWNERDRAW | MF_SEPARATOR) ? NULL : wdup(text);
    return 1;
}

/* item == -1 removes the default; otherwise the item (of this menu only) becomes the one default. */
int SetMenuDefaultItem(void *h, unsigned item, unsigned byPos)
{
    Menu *m = menuOf(h);
    int i, hit = -1;
    if (!m) return 0;
    for (i = 0; i < m->count && hit < 0 && item != (unsigned)-1; i++)
        if (byPos ? (unsigned)i == item : !(m->items[i].flags & (MF_POPUP | MF_SEPARATOR)) && m->items[i].id == item)
            hit = i;
    if (hit < 0 && item != (unsigned)-1) return 0;
    for (i = 0; i < m->count; i++)
        m->items[i].flags = i == hit ? m->items[i].flags | MFS_DEFAULT : m->items[i].flags & ~MFS_DEFAULT;
    return 1;
}

/* Destroys the menu and its submenus. */
int DestroyMenu(void *h)
{
    Menu **p = menuSlot(h), *m = *p;
    int i;
    if (!m) return 0;
    *p = m->next;
    for (i = 0; i < m->count; i++) {
        if (m->items[i].flags & MF_POPUP) DestroyMenu((void *)m->items[i].id);
        free(m->items[i].text);
    }
    free(m->items);
    free(m);
    return 1;
}

int GetMenuItemCount(void *h)
{
    Menu *m = menuOf(h);
    return m ? m->count : -1;
}

/* Appends a copy of the menu's items, depth first, to the last tracked menu from entry n on. */
static int snap(Menu *m, int n)
{
    int i, at;
    for (i = 0; i < m->count; i++) {
        Item *it = &m->items[i];
        last = realloc(last, (n + 1) * sizeof *last);
        at = n++;
        last[at] = *it;
        last[at].text = wdup(it->text);
        if (it->flags & MF_POPUP) {
            n = menuOf((void *)it->id) ? snap((Menu *)it->id, n) : n;
            last[at].id = (uintptr_t)(n - at - 1);
        }
    }
    return n;
}

/* The user picks the command set by StubSetPopupMenuChoice (once); it counts if the menu holds it
   enabled. With TPM_RETURNCMD that id (0 = dismissed) is returned, otherwise success. */
int TrackPopupMenu(void *h, unsigned flags, int x, int y, int reserved, void *hwnd, const void *rect)
{
    Menu *m = menuOf(h);
    Item *it;
    unsigned id = choice;
    while (lastCount) free(last[--lastCount].text);
    choice = 0;
    if (!m) return 0;
    lastCount = snap(m, 0);
    it = id ? find(m, id, 0) : NULL;
    if (it && (it->flags & (MF_GRAYED | MF_DISABLED))) it = NULL;
    return flags & TPM_RETURNCMD ? (it ? (int)it->id : 0) : 1;
}

int GetCursorPos(POINT *p)
{
    if (!p) return 0;
    *p = cursor;
    return 1;
}

void StubSetPopupMenuChoice(unsigned id) { choice = id; }

int StubGetLastPopupMenuCount(void) { return lastCount; }

int StubGetLastPopupMenuId(int i) { return i >= 0 && i < lastCount ? (int)last[i].id : 0; }

int StubGetLastPopupMenuFlags(int i) { return i >= 0 && i < lastCount ? (int)last[i].flags : 0; }

/* Copies up to size - 1 characters and a terminator; returns the text's length, -1 if it has none. */
int StubGetLastPopupMenuText(int i, uint16_t *buffer, int size)
{
    int n = 0, c;
    if (i < 0 || i >= lastCount || !last[i].text) return -1;
    while (last[i].text[n]) n++;
    if (buffer && size > 0) {
        c = n < size ? n : size - 1;
        memcpy(buffer, last[i].text, c * sizeof *buffer);
        buffer[c] = 0;
    }
    return n;
}
