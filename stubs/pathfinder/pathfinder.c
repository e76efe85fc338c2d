/* pathfinder.c - replacement of the native "pathfinder" plugin that the game's
 * ZalranexNavMesh.cs calls through [DllImport("pathfinder")]. Own code, written from
 * its C# callers. A mesh is a domain polygon (walkable outer boundary) with polygonal
 * holes (obstacles). Paths are shortest paths over a visibility graph whose nodes are
 * hole corners pushed out by the agent radius; inPoligon is a cached reachability test.
 * C# bool crosses the boundary as a 4-byte int (0/1). */
#include <math.h>
#include <stdlib.h>
#include <string.h>

#define TOL 1e-6    /* geometric tolerance, world units */
#define MARGIN 1e-3 /* waypoints sit this much beyond the required clearance */
#define MAX_GRAPHS 16 /* per-radius graph caches kept per mesh before a reset */

typedef struct { float x; float y; int bezier; } tmpPPoint;
typedef struct { double x, y; } P;
typedef struct { P *p; int n, cap, id; double x0, y0, x1, y1; } Poly; /* x0..x1, y0..y1: bbox */
typedef struct { double r; P *w; int n, cap; signed char *vis; } Graph; /* vis: n*n, -1 unknown */
typedef struct {
    int alive, next_id, nh, caph, ng;
    Poly dom, *holes;
    Graph g[MAX_GRAPHS];
    int reach_ok, s_ok, last_hit, has_last, last_res; float rsx, rsy; char *reach; P last_e;
    /* inPoligon cache (radius 0): start, waypoints reachable from it, last end and its answer */
} Mesh;

#define GROW(a, n, cap) do { if ((n) >= (cap)) { (cap) = (cap) ? 2 * (cap) : 8; \
    (a) = realloc((a), (size_t)(cap) * sizeof *(a)); } } while (0)

static Poly pending, *queue;
static int nq, capq;
static Mesh *meshes;
static int nm, capm;
static tmpPPoint *path;
static int npath, cappath;
static P *edges;
static int nedges, capedges;
static double *tbuf;
static int tcap;

/* ---------- geometry (double) ---------- */
static P pt(double x, double y) { P p = {x, y}; return p; }
static double cross3(P o, P a, P b) { return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x); }
static double dist(P a, P b) { return hypot(a.x - b.x, a.y - b.y); }

static double seg_param(P p, P a, P b) {          /* projection of p on a-b, clamped to [0,1] */
    double dx = b.x - a.x, dy = b.y - a.y, l2 = dx * dx + dy * dy, t;
    if (l2 <= 0) return 0;
    t = ((p.x - a.x) * dx + (p.y - a.y) * dy) / l2;
    return t < 0 ? 0 : t > 1 ? 1 : t;
}
static double dist_ps(P p, P a, P b) {
    double t = seg_param(p, a, b);
    return dist(p, pt(a.x + t * (b.x - a.x), a.y + t * (b.y - a.y)));
}
static double dist_ss(P a, P b, P c, P d) {       /* segment-segment distance */
    double d1 = cross3(a, b, c), d2 = cross3(a, b, d), d3 = cross3(c, d, a), d4 = cross3(c, d, b);
    double m = dist_ps(a, c, d), t;
    if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0))) return 0;
    if ((t = dist_ps(b, c, d)) < m) m = t;
    if ((t = dist_ps(c, a, b)) < m) m = t;
    if ((t = dist_ps(d, a, b)) < m) m = t;
    return m;
}
static int pip(const Poly *pg, P p) {             /* crossing-number point in polygon */
    int i, j, in = 0;
    for (i = 0, j = pg->n - 1; i < pg->n; j = i++) {
        P a = pg->p[i], b = pg->p[j];
        if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) in = !in;
    }
    return in;
}
static double dist_poly(const Poly *pg, P p) {    /* distance to the polygon's boundary */
    double m = INFINITY, d;
    int i;
    for (i = 0; i < pg->n; i++)
        if ((d = dist_ps(p, pg->p[i], pg->p[(i + 1) % pg->n])) < m) m = d;
    return m;
}
static double dist_bbox(const Poly *pg, P p) {    /* lower bound of the distance to pg */
    double dx = fmax(fmax(pg->x0 - p.x, p.x - pg->x1), 0), dy = fmax(fmax(pg->y0 - p.y, p.y - pg->y1), 0);
    return hypot(dx, dy);
}
/* holes are open sets (their boundary is walkable), the domain is closed */
static int in_hole(const Poly *h, P p) { return dist_bbox(h, p) <= 0 && pip(h, p) && dist_poly(h, p) > TOL; }
static int in_domain(const Poly *d, P p) { return d->n >= 3 && (pip(d, p) || dist_poly(d, p) <= TOL); }

/* Drops repeated points, orients (ccw: counter-clockwise), sets the bbox. 0 if degenerate. */
static int finish_poly(Poly *pg, int ccw) {
    int i, k = 0;
    double area = 0;
    for (i = 0; i < pg->n; i++)
        if (k == 0 || dist(pg->p[i], pg->p[k - 1]) > 1e-7) pg->p[k++] = pg->p[i];
    while (k > 1 && dist(pg->p[k - 1], pg->p[0]) <= 1e-7) k--;
    pg->n = k;
    if (k < 3) return 0;
    for (i = 0; i < k; i++) area += cross3(pt(0, 0), pg->p[i], pg->p[(i + 1) % k]);
    if ((area > 0) != (ccw != 0))
        for (i = 0; i < k / 2; i++) { P t = pg->p[i]; pg->p[i] = pg->p[k - 1 - i]; pg->p[k - 1 - i] = t; }
    pg->x0 = pg->x1 = pg->p[0].x; pg->y0 = pg->y1 = pg->p[0].y;
    for (i = 1; i < k; i++) {
        pg->x0 = fmin(pg->x0, pg->p[i].x); pg->x1 = fmax(pg->x1, pg->p[i].x);
        pg->y0 = fmin(pg->y0, pg->p[i].y); pg->y1 = fmax(pg->y1, pg->p[i].y);
    }
    return 1;
}

static int cmp_d(const void *a, const void *b) {
    double x = *(const double *)a, y = *(const double *)b;
    return x < y ? -1 : x > y;
}

/* Segment a-b against one polygon: for a hole, keep clearance c and never pass through its
 * interior; for the domain (hole=0, c=0), never leave it. */
static int seg_poly(const Poly *pg, P a, P b, double c, int hole) {
    double len = dist(a, b), dmin = INFINITY, d;
    int i, k = 0;
    if (hole && (fmin(a.x, b.x) > pg->x1 + c + TOL || fmax(a.x, b.x) < pg->x0 - c - TOL ||
                 fmin(a.y, b.y) > pg->y1 + c + TOL || fmax(a.y, b.y) < pg->y0 - c - TOL)) return 1;
    for (i = 0; i < pg->n; i++) {
        if ((d = dist_ss(a, b, pg->p[i], pg->p[(i + 1) % pg->n])) < dmin) dmin = d;
        if (dmin < c - TOL) return 0;
    }
    if (dmin > TOL) {                              /* no contact: all inside or all outside */
        int in = pip(pg, pt((a.x + b.x) / 2, (a.y + b.y) / 2));
        return hole ? !in : in;
    }
    /* touching the boundary: reject proper crossings, then test the pieces between contacts */
    if (tcap < pg->n + 2) { tcap = pg->n + 2; tbuf = realloc(tbuf, (size_t)tcap * sizeof *tbuf); }
    tbuf[k++] = 0; tbuf[k++] = 1;
    for (i = 0; i < pg->n; i++) {
        P p = pg->p[i], q = pg->p[(i + 1) % pg->n];
        double lq = dist(p, q), sp = cross3(a, b, p) / len, sq = cross3(a, b, q) / len;
        double sa = cross3(p, q, a) / lq, sb = cross3(p, q, b) / lq;
        if (((sp > TOL && sq < -TOL) || (sp < -TOL && sq > TOL)) &&
            ((sa > TOL && sb < -TOL) || (sa < -TOL && sb > TOL))) return 0;
        if (dist_ps(p, a, b) <= TOL) tbuf[k++] = seg_param(p, a, b);
    }
    qsort(tbuf, (size_t)k, sizeof *tbuf, cmp_d);
    for (i = 0; i + 1 < k; i++) {
        double t = (tbuf[i] + tbuf[i + 1]) / 2;
        P m = pt(a.x + t * (b.x - a.x), a.y + t * (b.y - a.y));
        if ((tbuf[i + 1] - tbuf[i]) * len <= TOL) continue;
        if (pip(pg, m) == hole && dist_poly(pg, m) > TOL) return 0;
    }
    return 1;
}

/* Is segment a-b walkable with radius r? ca/cb: relaxed per-hole clearances at a/b, or NULL. */
static int seg_ok(const Mesh *m, P a, P b, double r, const double *ca, const double *cb) {
    int h;
    if (dist(a, b) <= TOL) return 1;
    if (!seg_poly(&m->dom, a, b, 0, 0)) return 0;
    for (h = 0; h < m->nh; h++) {
        double c = r;
        if (ca && ca[h] < c) c = ca[h];
        if (cb && cb[h] < c) c = cb[h];
        if (!seg_poly(&m->holes[h], a, b, c, 1)) return 0;
    }
    return 1;
}

static int point_ok(const Mesh *m, P p) {
    int h;
    if (!in_domain(&m->dom, p)) return 0;
    for (h = 0; h < m->nh; h++)
        if (in_hole(&m->holes[h], p)) return 0;
    return 1;
}

/* ---------- visibility graph per radius ---------- */
static void push_w(Graph *g, P p) { GROW(g->w, g->n, g->cap); g->w[g->n++] = p; }

/* Waypoints at the corners that bend around free space (free space is to the right of
 * every edge: holes ccw, domain cw), offset by `off` from both adjacent edges. */
static void add_corners(Graph *g, const Poly *pg, double off) {
    int i, n = pg->n;
    for (i = 0; i < n; i++) {
        P a = pg->p[(i + n - 1) % n], v = pg->p[i], b = pg->p[(i + 1) % n];
        double l1 = dist(a, v), l2 = dist(v, b);
        P d1 = pt((v.x - a.x) / l1, (v.y - a.y) / l1), d2 = pt((b.x - v.x) / l2, (b.y - v.y) / l2);
        P n1 = pt(d1.y, -d1.x), n2 = pt(d2.y, -d2.x);
        double s = d1.x * d2.y - d1.y * d2.x, c = d1.x * d2.x + d1.y * d2.y, k;
        if (!(s > 1e-9 || (s > -1e-9 && c < 0))) continue;
        if (c < -0.5) {                            /* sharp spike: two bevel points */
            push_w(g, pt(v.x + off * (n1.x + d1.x), v.y + off * (n1.y + d1.y)));
            push_w(g, pt(v.x + off * (n2.x - d2.x), v.y + off * (n2.y - d2.y)));
        } else {                                   /* miter point */
            k = off / (1 + c);
            push_w(g, pt(v.x + k * (n1.x + n2.x), v.y + k * (n1.y + n2.y)));
        }
    }
}

static void invalidate(Mesh *m) {
    int i;
    for (i = 0; i < m->ng; i++) { free(m->g[i].w); free(m->g[i].vis); }
    m->ng = 0;
    free(m->reach); m->reach = NULL; m->reach_ok = 0;
}

static Graph *get_graph(Mesh *m, double r) {
    Graph *g;
    int i, h, k = 0;
    for (i = 0; i < m->ng; i++)
        if (m->g[i].r == r) return &m->g[i];
    if (m->ng == MAX_GRAPHS) { char *keep = m->reach; int ok = m->reach_ok; /* graphs are rebuilt identically */
        m->reach = NULL; invalidate(m); m->reach = keep; m->reach_ok = ok; }
    g = &m->g[m->ng++];
    memset(g, 0, sizeof *g);
    g->r = r;
    add_corners(g, &m->dom, MARGIN);
    for (h = 0; h < m->nh; h++) add_corners(g, &m->holes[h], r + MARGIN);
    for (i = 0; i < g->n; i++) {                   /* keep waypoints in the domain, clear of holes */
        P w = g->w[i];
        int ok = in_domain(&m->dom, w);
        for (h = 0; ok && h < m->nh; h++)
            if (dist_bbox(&m->holes[h], w) < r + TOL &&
                (in_hole(&m->holes[h], w) || dist_poly(&m->holes[h], w) < r - TOL)) ok = 0;
        if (ok) g->w[k++] = w;
    }
    g->n = k;
    g->vis = malloc((size_t)k * (size_t)k + 1);
    memset(g->vis, -1, (size_t)k * (size_t)k + 1);
    return g;
}

static int gvis(const Mesh *m, Graph *g, int i, int j) {
    signed char *v = &g->vis[(size_t)i * g->n + j];
    if (*v < 0) *v = g->vis[(size_t)j * g->n + i] = (signed char)seg_ok(m, g->w[i], g->w[j], g->r, NULL, NULL);
    return *v;
}

/* per-hole clearance for segments touching p: min(r, distance from p to the hole) */
static double *clearances(const Mesh *m, P p, double r) {
    double *c = malloc(((size_t)m->nh + 1) * sizeof *c);
    int h;
    for (h = 0; h < m->nh; h++)
        c[h] = dist_bbox(&m->holes[h], p) >= r ? r : fmin(r, dist_poly(&m->holes[h], p));
    return c;
}

static Mesh *get_mesh(int id) { return id >= 0 && id < nm && meshes[id].alive ? &meshes[id] : NULL; }

static void store_point(P p, int bezier) {
    GROW(path, npath, cappath);
    path[npath].x = (float)p.x; path[npath].y = (float)p.y; path[npath].bezier = bezier;
    npath++;
}

/* ---------- exports ---------- */
void AppendPoint(float x, float y) { GROW(pending.p, pending.n, pending.cap); pending.p[pending.n++] = pt(x, y); }

void EndPoligon(void) {
    if (finish_poly(&pending, 1)) { GROW(queue, nq, capq); queue[nq++] = pending; }
    else free(pending.p);
    memset(&pending, 0, sizeof pending);
}

int createMesh(void) {
    Mesh *m;
    int i;
    GROW(meshes, nm, capm);
    m = &meshes[nm];
    memset(m, 0, sizeof *m);
    m->alive = 1; m->next_id = 1;                  /* hole ids start at 1; 0 means failure */
    for (i = 0; i < nq; i++) {
        if (i == 0) { m->dom = queue[0]; finish_poly(&m->dom, 0); continue; } /* domain: cw */
        queue[i].id = m->next_id++;
        GROW(m->holes, m->nh, m->caph);
        m->holes[m->nh++] = queue[i];
    }
    nq = 0;
    return nm++;
}

int getPath(int mesh, float x1, float y1, float x2, float y2, float radius, int bezier) {
    Mesh *m = get_mesh(mesh);
    P s = pt(x1, y1), e = pt(x2, y2);
    double r = radius > 0 ? radius : 0, *cs, *ce, *gc;
    int found = 0, n, N, i, u, v, *prev;
    char *done;
    Graph *g;
    npath = 0;
    if (!m || !point_ok(m, s) || !point_ok(m, e)) return 0;
    cs = clearances(m, s, r); ce = clearances(m, e, r);
    if (seg_ok(m, s, e, r, cs, ce)) {
        store_point(s, 0); store_point(e, 0);
        free(cs); free(ce);
        return 1;
    }
    g = get_graph(m, r);
    n = g->n; N = n + 2;                          /* nodes: waypoints, start (n), end (n+1) */
    gc = malloc((size_t)N * sizeof *gc); prev = malloc((size_t)N * sizeof *prev); done = calloc((size_t)N, 1);
    for (i = 0; i < N; i++) { gc[i] = INFINITY; prev[i] = -1; }
    gc[n] = 0;
    for (;;) {                                     /* A* with lazily evaluated visibility */
        double best = INFINITY;
        P pu;
        u = -1;
        for (i = 0; i < N; i++)
            if (!done[i] && gc[i] < INFINITY) {
                double f = gc[i] + dist(i < n ? g->w[i] : i == n ? s : e, e);
                if (f < best) { best = f; u = i; }
            }
        if (u < 0) break;
        done[u] = 1;
        if (u == n + 1) { found = 1; break; }
        pu = u < n ? g->w[u] : s;
        for (v = 0; v < N; v++) {
            P pv = v < n ? g->w[v] : e;
            double cost;
            if (done[v] || v == n || (u == n && v == n + 1)) continue;
            cost = gc[u] + dist(pu, pv);
            if (cost >= gc[v] - 1e-12) continue;
            if (u < n && v < n ? gvis(m, g, u, v)
                               : seg_ok(m, pu, pv, r, u == n ? cs : NULL, v == n + 1 ? ce : NULL)) {
                gc[v] = cost; prev[v] = u;
            }
        }
    }
    if (found) {
        int cnt = 0, *ord = malloc((size_t)N * sizeof *ord);
        for (v = n + 1; v >= 0; v = prev[v]) ord[cnt++] = v;
        for (i = cnt - 1; i >= 0; i--) {
            v = ord[i];
            store_point(v < n ? g->w[v] : v == n ? s : e, v < n && bezier ? 1 : 0);
        }
        free(ord);
    }
    free(gc); free(prev); free(done); free(cs); free(ce);
    return found;
}

float getPathPointX(int i) { return i >= 0 && i < npath ? path[i].x : 0; }
float getPathPointY(int i) { return i >= 0 && i < npath ? path[i].y : 0; }
tmpPPoint getPathPoint(int i) {
    tmpPPoint z = {0, 0, 0};
    return i >= 0 && i < npath ? path[i] : z;
}
int getPathLength(void) { return npath; }

void cleanUp(void) {
    int i, h;
    for (i = 0; i < nm; i++) {
        invalidate(&meshes[i]);
        free(meshes[i].dom.p);
        for (h = 0; h < meshes[i].nh; h++) free(meshes[i].holes[h].p);
        free(meshes[i].holes);
    }
    for (i = 0; i < nq; i++) free(queue[i].p);
    free(meshes); free(queue); free(path); free(edges); free(pending.p); free(tbuf);
    meshes = NULL; queue = NULL; path = NULL; edges = NULL; tbuf = NULL;
    memset(&pending, 0, sizeof pending);
    nm = capm = nq = capq = npath = cappath = nedges = capedges = tcap = 0;
}

int addPoligon(int mesh) {
    Mesh *m = get_mesh(mesh);
    Poly p = pending;
    memset(&pending, 0, sizeof pending);
    if (!m || !finish_poly(&p, 1)) { free(p.p); return 0; }
    p.id = m->next_id++;
    GROW(m->holes, m->nh, m->caph);
    m->holes[m->nh++] = p;
    invalidate(m);
    return p.id;
}

int removePoligon(int mesh, int id) {
    Mesh *m = get_mesh(mesh);
    int h;
    if (!m) return 0;
    for (h = 0; h < m->nh; h++)
        if (m->holes[h].id == id) {
            free(m->holes[h].p);
            memmove(&m->holes[h], &m->holes[h + 1], (size_t)(m->nh - h - 1) * sizeof *m->holes);
            m->nh--;
            invalidate(m);
            return 1;
        }
    return 0;
}

int getMeshLength(void) { return nedges; }
float getMeshPointX(int i) { return i >= 0 && i < nedges ? (float)edges[i].x : 0; }
float getMeshPointY(int i) { return i >= 0 && i < nedges ? (float)edges[i].y : 0; }

void getMeshEdges(int mesh) {                      /* domain and hole outlines as point pairs */
    Mesh *m = get_mesh(mesh);
    int h, i;
    nedges = 0;
    if (!m) return;
    for (h = -1; h < m->nh; h++) {
        const Poly *pg = h < 0 ? &m->dom : &m->holes[h];
        for (i = 0; i < pg->n; i++) {
            GROW(edges, nedges + 1, capedges);
            edges[nedges++] = pg->p[i];
            edges[nedges++] = pg->p[(i + 1) % pg->n];
        }
    }
}

/* Reachability of (x,y) from (sx,sy) with radius 0. The set of waypoints reachable from
 * the start is cached per mesh until the start or the holes change. */
int inPoligon(int mesh, float sx, float sy, float x, float y) {
    Mesh *m = get_mesh(mesh);
    P s = pt(sx, sy), e = pt(x, y);
    Graph *g;
    int i, j, res = 0;
    if (!m || !point_ok(m, e)) return 0;
    g = get_graph(m, 0);
    if (!m->reach_ok || m->rsx != sx || m->rsy != sy) {
        int *q = malloc(((size_t)g->n + 1) * sizeof *q), qh = 0, qt = 0;
        free(m->reach);
        m->reach = calloc((size_t)g->n + 1, 1);
        m->rsx = sx; m->rsy = sy; m->reach_ok = 1; m->last_hit = -1; m->has_last = 0;
        m->s_ok = point_ok(m, s);
        for (i = 0; m->s_ok && i < g->n; i++)
            if (seg_ok(m, s, g->w[i], 0, NULL, NULL)) { m->reach[i] = 1; q[qt++] = i; }
        while (qh < qt)                            /* breadth-first over the visibility graph */
            for (i = q[qh++], j = 0; j < g->n; j++)
                if (!m->reach[j] && gvis(m, g, i, j)) { m->reach[j] = 1; q[qt++] = j; }
        free(q);
    }
    if (!m->s_ok) return 0;
    /* an end that sees the previous end shares its answer (grid neighbours: one check) */
    if (m->has_last && seg_ok(m, m->last_e, e, 0, NULL, NULL)) res = m->last_res;
    else if (seg_ok(m, s, e, 0, NULL, NULL)) res = 1;
    else if (m->last_hit >= 0 && seg_ok(m, g->w[m->last_hit], e, 0, NULL, NULL)) res = 1;
    else
        for (i = 0; i < g->n && !res; i++)
            if (m->reach[i] && i != m->last_hit && seg_ok(m, g->w[i], e, 0, NULL, NULL)) { m->last_hit = i; res = 1; }
    m->last_e = e; m->last_res = res; m->has_last = 1;
    return res;
}
