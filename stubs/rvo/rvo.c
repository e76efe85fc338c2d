/*
 * rvo.c - replacement of the native "rvo" local-avoidance plugin that the game's
 * Simulator.cs (010_Utils) calls through [DllImport("rvo")]. This is our own code,
 * written from what those callers need. It is not a port of any published library.
 *
 * Method: in each step, every agent scores a fixed set of candidate velocities: its
 * preferred velocity, slower copies of it, zero, its current velocity, and a ring of
 * 16 directions at several speeds. It keeps the cheapest one. The cost is the distance
 * from the preferred velocity, plus penalties for a predicted collision within the time
 * horizon with a neighbour (same surface) or an obstacle (same surface). A collision
 * inside the current step costs so much that it is chosen only when nothing else is
 * possible. When two neighbours have equal priority, each one assumes the other makes
 * the mirror-image correction, so they share the avoidance. An agent ignores neighbours
 * with a lower priority value, and those neighbours give way to it. A final pass stops
 * any agent that would still run into a neighbour it must avoid during this step. New
 * velocities are computed from the old state before any agent moves. Nothing is random.
 *
 * Notes: ids are slot indices, and a removed agent's slot may be reused by a later
 * RVOaddAgent. Neighbour distance is measured between the agents' edges. Removing an
 * obstacle takes effect at once. Added obstacles take effect at the next matching
 * RVOprocess* call. RVOinit on a live simulator does nothing. Every call initialises the
 * simulator lazily if needed.
 */
#include <math.h>
#include <stdlib.h>
#include <string.h>

typedef struct { float x, y; } tmpVector;
typedef tmpVector vec2;

#define EPS 1e-6f
#define INF 1e30f
#define RING 16

typedef struct {
    int alive, surface, priority, maxNeighbors;
    vec2 pos, vel, pref, newVel;
    float radius, maxSpeed, neighborDist, horizon, horizonObst;
} Agent;

typedef struct {
    int id, surface, count, active;
    float *pts;                 /* count x,y pairs */
    float minx, miny, maxx, maxy;
} Obstacle;

typedef struct { Obstacle *items; int n, cap, nextId; } ObstList;
typedef struct { float dist; int id; } Near;
typedef struct { const Obstacle *o; float clearance; } NearObst;

static struct {
    int ready;
    float timeStep;
    Agent defaults;
    Agent *agents;
    int nAgents, capAgents;
    ObstList statics, dynamics;
    Near *near;                 /* scratch: neighbour candidates */
    NearObst *nearObst;         /* scratch: obstacles within reach */
    int capNear, capNearObst;
} S;

/* ---- small vector helpers ---- */
static vec2 v2(float x, float y) { vec2 v = { x, y }; return v; }
static vec2 add(vec2 a, vec2 b) { return v2(a.x + b.x, a.y + b.y); }
static vec2 sub(vec2 a, vec2 b) { return v2(a.x - b.x, a.y - b.y); }
static vec2 mul(vec2 a, float s) { return v2(a.x * s, a.y * s); }
static float dot(vec2 a, vec2 b) { return a.x * b.x + a.y * b.y; }
static float len(vec2 a) { return sqrtf(dot(a, a)); }
static int finite2(float x, float y) { return isfinite(x) && isfinite(y); }

static void *grow(void *p, int *cap, int need, size_t size)
{
    if (need <= *cap) return p;
    int c = *cap ? *cap : 16;
    while (c < need) c *= 2;
    void *q = realloc(p, (size_t)c * size);
    if (!q) return p;           /* out of memory: keep old block, caller checks cap */
    *cap = c;
    return q;
}

static void ensure(void)
{
    if (S.ready) return;
    memset(&S, 0, sizeof S);
    S.ready = 1;
    S.timeStep = 0.25f;
    S.defaults.neighborDist = 5.0f;
    S.defaults.maxNeighbors = 10;
    S.defaults.horizon = 2.0f;
    S.defaults.horizonObst = 2.0f;
    S.defaults.radius = 0.5f;
    S.defaults.maxSpeed = 1.0f;
}

static Agent *agent(int id)
{
    ensure();
    if (id < 0 || id >= S.nAgents || !S.agents[id].alive) return NULL;
    return &S.agents[id];
}

static void freeObstacles(ObstList *l)
{
    for (int i = 0; i < l->n; i++) free(l->items[i].pts);
    l->n = 0;
}

/* ---- geometry ---- */

/* Earliest t >= 0 with |p + v t| = r; 0 if already inside, INF if never. */
static float rayCircle(vec2 p, vec2 v, float r)
{
    float a = dot(v, v), b = dot(p, v), c = dot(p, p) - r * r;
    if (c <= 0) return 0;
    if (a < EPS || b >= 0) return INF;
    float disc = b * b - a * c;
    if (disc < 0) return INF;
    return (-b - sqrtf(disc)) / a;
}

/* Earliest t >= 0 at which a disc of radius r at p + v t touches segment ab. */
static float rayCapsule(vec2 p, vec2 v, vec2 a, vec2 b, float r)
{
    float t = fminf(rayCircle(sub(p, a), v, r), rayCircle(sub(p, b), v, r));
    vec2 d = sub(b, a);
    float l2 = dot(d, d);
    if (l2 > EPS) {
        float l = sqrtf(l2);
        vec2 n = v2(-d.y / l, d.x / l);
        float s = dot(sub(p, a), n), vn = dot(v, n);
        if (s < 0) { s = -s; vn = -vn; }
        if (vn < -EPS && s >= r) {
            float tl = (s - r) / -vn;
            float u = dot(sub(add(p, mul(v, tl)), a), d) / l2;
            if (u >= 0 && u <= 1 && tl < t) t = tl;
        }
    }
    return t;
}

static float segDist(vec2 p, vec2 a, vec2 b)
{
    vec2 d = sub(b, a);
    float l2 = dot(d, d), u = l2 > EPS ? dot(sub(p, a), d) / l2 : 0;
    u = u < 0 ? 0 : u > 1 ? 1 : u;
    return len(sub(p, add(a, mul(d, u))));
}

static int edgeCount(const Obstacle *o) { return o->count == 2 ? 1 : o->count; }

static void edge(const Obstacle *o, int i, vec2 *a, vec2 *b)
{
    int j = (i + 1) % o->count;
    *a = v2(o->pts[2 * i], o->pts[2 * i + 1]);
    *b = v2(o->pts[2 * j], o->pts[2 * j + 1]);
}

/* Distance from p to the obstacle's outline, negative when p is inside a polygon. */
static float clearance(const Obstacle *o, vec2 p)
{
    float best = INF;
    int inside = 0;
    for (int i = 0; i < edgeCount(o); i++) {
        vec2 a, b;
        edge(o, i, &a, &b);
        best = fminf(best, segDist(p, a, b));
        if (o->count >= 3 && (a.y > p.y) != (b.y > p.y)
            && p.x < a.x + (p.y - a.y) * (b.x - a.x) / (b.y - a.y))
            inside = !inside;
    }
    return inside ? -best : best;
}

/* ---- obstacle lists ---- */
static int addObstacle(ObstList *l, const float *points, int count, int surface)
{
    ensure();
    int id = l->nextId++;
    if (count < 2 || !points) return id;
    l->items = grow(l->items, &l->cap, l->n + 1, sizeof(Obstacle));
    float *pts = malloc(sizeof(float) * 2 * (size_t)count);
    if (l->n >= l->cap || !pts) { free(pts); return id; }
    memcpy(pts, points, sizeof(float) * 2 * (size_t)count);
    Obstacle *o = &l->items[l->n++];
    o->id = id; o->surface = surface; o->count = count; o->active = 0; o->pts = pts;
    o->minx = o->maxx = pts[0];
    o->miny = o->maxy = pts[1];
    for (int i = 1; i < count; i++) {
        o->minx = fminf(o->minx, pts[2 * i]); o->maxx = fmaxf(o->maxx, pts[2 * i]);
        o->miny = fminf(o->miny, pts[2 * i + 1]); o->maxy = fmaxf(o->maxy, pts[2 * i + 1]);
    }
    return id;
}

static void removeObstacle(ObstList *l, int id)
{
    ensure();
    for (int i = 0; i < l->n; i++) {
        if (l->items[i].id != id) continue;
        free(l->items[i].pts);
        memmove(&l->items[i], &l->items[i + 1], sizeof(Obstacle) * (size_t)(l->n - i - 1));
        l->n--;
        return;
    }
}

static void activate(ObstList *l)
{
    ensure();
    for (int i = 0; i < l->n; i++) l->items[i].active = 1;
}

/* ---- the step ---- */
static int byDist(const void *pa, const void *pb)
{
    const Near *a = pa, *b = pb;
    if (a->dist != b->dist) return a->dist < b->dist ? -1 : 1;
    return a->id - b->id;
}

/* Collect the neighbours agent i must avoid; returns their count. */
static int gatherNeighbours(int i)
{
    const Agent *a = &S.agents[i];
    int n = 0;
    for (int j = 0; j < S.nAgents; j++) {
        const Agent *b = &S.agents[j];
        if (j == i || !b->alive || b->surface != a->surface || b->priority < a->priority) continue;
        float gap = len(sub(b->pos, a->pos)) - a->radius - b->radius;
        if (gap >= a->neighborDist) continue;
        S.near = grow(S.near, &S.capNear, n + 1, sizeof(Near));
        if (n >= S.capNear) break;
        S.near[n].dist = gap;
        S.near[n++].id = j;
    }
    qsort(S.near, (size_t)n, sizeof(Near), byDist);
    return n < a->maxNeighbors ? n : (a->maxNeighbors > 0 ? a->maxNeighbors : 0);
}

/* Collect the active obstacles of agent i's surface that it could reach. */
static int gatherObstacles(int i)
{
    const Agent *a = &S.agents[i];
    float reach = a->radius + a->maxSpeed * fmaxf(a->horizonObst, S.timeStep) + EPS;
    int n = 0;
    for (int k = 0; k < 2; k++) {
        const ObstList *l = k ? &S.dynamics : &S.statics;
        for (int m = 0; m < l->n; m++) {
            const Obstacle *o = &l->items[m];
            if (!o->active || o->surface != a->surface
                || a->pos.x < o->minx - reach || a->pos.x > o->maxx + reach
                || a->pos.y < o->miny - reach || a->pos.y > o->maxy + reach) continue;
            S.nearObst = grow(S.nearObst, &S.capNearObst, n + 1, sizeof(NearObst));
            if (n >= S.capNearObst) return n;
            S.nearObst[n].o = o;
            S.nearObst[n++].clearance = clearance(o, a->pos);
        }
    }
    return n;
}

/* Penalty for a predicted contact at time t within horizon h; huge if within this step. */
static float threat(float t, float h, float dt, float hard)
{
    if (t >= h) return 0;
    return 1 + 2 * (h - t) / h + (t <= dt * 1.01f ? hard : 0);
}

static float cost(const Agent *a, vec2 v, int nn, int no)
{
    float dt = S.timeStep, step = a->maxSpeed * dt + EPS;
    float h = fmaxf(a->horizon, dt), ho = fmaxf(a->horizonObst, dt);
    float c = len(sub(v, a->pref)) / (a->maxSpeed + len(a->pref) + EPS);
    if (a->pref.x * v.y - a->pref.y * v.x > EPS) c += 1e-3f;    /* keep right on ties */
    for (int k = 0; k < nn; k++) {
        const Agent *b = &S.agents[S.near[k].id];
        /* equal priority: assume b mirrors our change, so only half of it is ours */
        vec2 w = b->priority == a->priority ? sub(sub(mul(v, 2), a->vel), b->vel) : sub(v, b->vel);
        vec2 rel = sub(a->pos, b->pos);
        float r = a->radius + b->radius;
        if (len(rel) < r)           /* overlapping: reward separating */
            c += 4 * fmaxf(0, r - len(add(rel, mul(w, dt)))) / step;
        else
            c += threat(rayCircle(rel, w, r), h, dt, 1e3f);
    }
    for (int k = 0; k < no; k++) {
        const Obstacle *o = S.nearObst[k].o;
        if (S.nearObst[k].clearance < a->radius) {   /* touching or inside: get out */
            c += 4 * fmaxf(0, a->radius - clearance(o, add(a->pos, mul(v, dt)))) / step;
            continue;
        }
        float t = INF;
        for (int e = 0; e < edgeCount(o); e++) {
            vec2 p, q;
            edge(o, e, &p, &q);
            t = fminf(t, rayCapsule(a->pos, v, p, q, a->radius));
        }
        c += threat(t, ho, dt, 1e5f);
    }
    return c;
}

static vec2 clampSpeed(vec2 v, float max)
{
    float l = len(v);
    return l > max ? mul(v, max / l) : v;
}

static vec2 chooseVelocity(int i)
{
    const Agent *a = &S.agents[i];
    int nn = gatherNeighbours(i), no = gatherObstacles(i);
    float ms = a->maxSpeed, ps = fminf(len(a->pref), ms);
    vec2 pref = clampSpeed(a->pref, ms), best = pref;
    float bestCost = cost(a, pref, nn, no);
    vec2 cand[6 + 4 * RING];
    int n = 0;
    cand[n++] = mul(pref, 0.75f); cand[n++] = mul(pref, 0.5f); cand[n++] = mul(pref, 0.25f);
    cand[n++] = v2(0, 0);
    cand[n++] = clampSpeed(a->vel, ms);
    vec2 dir = len(a->pref) > EPS ? a->pref : len(a->vel) > EPS ? a->vel : v2(1, 0);
    float base = atan2f(dir.y, dir.x), speeds[4] = { ps, ms, 0.5f * ms, 0.25f * ms };
    for (int s = 0; s < 4; s++) {
        if (speeds[s] <= EPS || (s > 0 && fabsf(speeds[s] - ps) < EPS)) continue;
        for (int k = 0; k < RING; k++) {    /* ahead, then right and left, widening */
            float ang = base + (k & 1 ? -1.f : 1.f) * (float)((k + 1) / 2) * 6.2831853f / RING;
            cand[n++] = v2(cosf(ang) * speeds[s], sinf(ang) * speeds[s]);
        }
    }
    for (int k = 0; k < n; k++) {
        float c = cost(a, cand[k], nn, no);
        if (c < bestCost) { bestCost = c; best = cand[k]; }
    }
    return best;
}

/* Stop any agent that would still run into a neighbour it must avoid during this step. */
static void safetyPass(void)
{
    float dt = S.timeStep;
    int changed = 1;
    for (int iter = 0; iter < 16 && changed; iter++) {
        changed = 0;
        for (int i = 0; i < S.nAgents; i++) {
            Agent *a = &S.agents[i];
            for (int j = i + 1; a->alive && j < S.nAgents; j++) {
                Agent *b = &S.agents[j];
                if (!b->alive || b->surface != a->surface) continue;
                vec2 rel = sub(a->pos, b->pos), w = sub(a->newVel, b->newVel);
                float r = a->radius + b->radius;
                if (len(rel) < r || rayCircle(rel, w, r) > dt) continue;
                if (a->priority <= b->priority && len(a->newVel) > 0) { a->newVel = v2(0, 0); changed = 1; }
                if (b->priority <= a->priority && len(b->newVel) > 0) { b->newVel = v2(0, 0); changed = 1; }
            }
        }
    }
}

/* ---- exported API ---- */
void RVOinit(void) { ensure(); }

void RVOdeinit(void)
{
    if (!S.ready) return;
    freeObstacles(&S.statics);
    freeObstacles(&S.dynamics);
    free(S.statics.items); free(S.dynamics.items);
    free(S.agents); free(S.near); free(S.nearObst);
    memset(&S, 0, sizeof S);
}

void RVOclear(void)
{
    ensure();
    freeObstacles(&S.statics);
    freeObstacles(&S.dynamics);
    S.nAgents = 0;
}

void RVOsetTimeStep(float timestep) { ensure(); if (isfinite(timestep) && timestep > 0) S.timeStep = timestep; }
float RVOgetTimeStep(void) { ensure(); return S.timeStep; }

void RVOsetAgentDefaults(float neighborDist, int maxNeighbors, float timeHorizon, float timeHorizonObst,
                         float radius, float maxSpeed, float x, float y)
{
    ensure();
    Agent *d = &S.defaults;
    d->neighborDist = fmaxf(neighborDist, 0);
    d->maxNeighbors = maxNeighbors;
    d->horizon = fmaxf(timeHorizon, 0);
    d->horizonObst = fmaxf(timeHorizonObst, 0);
    d->radius = fmaxf(radius, 0);
    d->maxSpeed = fmaxf(maxSpeed, 0);
    d->vel = finite2(x, y) ? v2(x, y) : v2(0, 0);
}

int RVOaddAgent(float x, float y)
{
    ensure();
    int id = 0;
    while (id < S.nAgents && S.agents[id].alive) id++;
    if (id == S.nAgents) {
        S.agents = grow(S.agents, &S.capAgents, S.nAgents + 1, sizeof(Agent));
        if (S.nAgents >= S.capAgents) return -1;
        S.nAgents++;
    }
    Agent *a = &S.agents[id];
    *a = S.defaults;
    a->alive = 1;
    a->pos = finite2(x, y) ? v2(x, y) : v2(0, 0);
    return id;
}

void RVOremoveAgent(int agentID)
{
    Agent *a = agent(agentID);
    if (!a) return;
    a->alive = 0;
    while (S.nAgents > 0 && !S.agents[S.nAgents - 1].alive) S.nAgents--;
}

void RVOsetAgentPriority(int id, int priority) { Agent *a = agent(id); if (a) a->priority = priority; }
void RVOsetAgentSurface(int id, int surface) { Agent *a = agent(id); if (a) a->surface = surface; }
void RVOsetAgentRadius(int id, float radius) { Agent *a = agent(id); if (a && radius >= 0) a->radius = radius; }
void RVOsetAgentMaxSpeed(int id, float speed) { Agent *a = agent(id); if (a && speed >= 0) a->maxSpeed = speed; }
void RVOsetAgentPosition(int id, float x, float y) { Agent *a = agent(id); if (a && finite2(x, y)) a->pos = v2(x, y); }
void RVOsetAgentPrefVelocity(int id, float x, float y) { Agent *a = agent(id); if (a && finite2(x, y)) a->pref = v2(x, y); }

tmpVector RVOgetAgentPosition(int agentID) { Agent *a = agent(agentID); return a ? a->pos : v2(0, 0); }
tmpVector RVOgetAgentVelocity(int agentID) { Agent *a = agent(agentID); return a ? a->vel : v2(0, 0); }

int RVOaddObstacle(const float *points, int count, int surfaceID) { return addObstacle(&S.statics, points, count, surfaceID); }
int RVOaddDynamicObstacle(const float *points, int count, int surfaceID) { return addObstacle(&S.dynamics, points, count, surfaceID); }
void RVOremoveObstacle(int id) { removeObstacle(&S.statics, id); }
void RVOremoveDynamicObstacle(int id) { removeObstacle(&S.dynamics, id); }
void RVOremoveAllDynamicObstacles(void) { ensure(); freeObstacles(&S.dynamics); }
void RVOprocessObstacles(void) { activate(&S.statics); }
void RVOprocessDinamicObstacles(void) { activate(&S.dynamics); }

void RVOdoStep(void)
{
    ensure();
    for (int i = 0; i < S.nAgents; i++)
        if (S.agents[i].alive) S.agents[i].newVel = chooseVelocity(i);
    safetyPass();
    for (int i = 0; i < S.nAgents; i++) {
        Agent *a = &S.agents[i];
        if (!a->alive) continue;
        a->vel = a->newVel;
        a->pos = add(a->pos, mul(a->vel, S.timeStep));
    }
}
