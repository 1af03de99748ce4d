/*
 * Stand-in for the outside native RTSP relay libraries that 039 Streaming (src/Streaming.c.cs) calls,
 * LIVE555's Dll\proxyServerLib.dll and Dll\mediaServerLib.dll: a plain stand-in, not the relay itself.
 * It keeps their life cycle (listen for RTSP on the port, report it through the callback, run until the
 * stop flag becomes 1) and answers what it is asked: the proxy sends each request for /<streamingName>
 * on to the source with a 302 redirect (its URL with the user and password put back in), so the player
 * reads the source itself and nothing passes through here; the media server answers 404 to every request.
 * Only the functions 039 declares, with its signatures. Built with gcc by stubs/RtspRelay/RtspRelay.targets.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <errno.h>
#include <netinet/in.h>
#include <poll.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#if defined(__i386__)
#define API __attribute__((stdcall, visibility("default")))
#else
#define API __attribute__((visibility("default")))
#endif

#define MAX_CLIENTS 64

typedef void (*init_cb)(void *clientData);
typedef void (*log_cb)(const char *line);

struct client { int fd; size_t len; char buf[4096]; };

struct server {
    volatile int clients;
    struct client c[MAX_CLIENTS];
};

/* Appends s percent-encoded as a URL's user info wants it; returns the new length. */
static size_t append_escaped(char *dst, size_t size, size_t n, const char *s)
{
    for (; *s && n + 4 < size; s++) {
        if (isalnum((unsigned char)*s) || strchr("-._~", *s))
            dst[n++] = *s;
        else
            n += sprintf(dst + n, "%%%02X", (unsigned char)*s);
    }
    dst[n] = 0;
    return n;
}

/* The source URL with user[:pass]@ put in after the scheme when a user is given. */
static void build_location(char *loc, size_t size, const char *url, const char *user, const char *pass)
{
    const char *host = strstr(url, "://");
    size_t n;
    if (!user || !*user || !host) {
        snprintf(loc, size, "%s", url);
        return;
    }
    host += 3;
    n = snprintf(loc, size, "%.*s", (int)(host - url), url);
    n = append_escaped(loc, size, n, user);
    if (pass && *pass) {
        loc[n++] = ':';
        n = append_escaped(loc, size, n, pass);
    }
    snprintf(loc + n, size - n, "@%s", host);
}

/* Answers one request (its header, NUL-terminated): 302 to the location for /<name>, else 404. */
static void answer(int fd, const char *req, const char *name, const char *location, log_cb log)
{
    char method[32] = "", uri[1024] = "", cseq[64] = "", reply[3072], line[1200];
    const char *path, *h = strcasestr(req, "\nCSeq:");
    size_t n = name ? strlen(name) : 0;
    int len;
    sscanf(req, "%31s %1023s", method, uri);
    if (h)
        sscanf(h + 6, " %63[^\r\n]", cseq);
    path = strstr(uri, "://");
    path = path ? strchr(path + 3, '/') : uri;
    if (name && path && path[0] == '/' && strncmp(path + 1, name, n) == 0 && strchr("/?", path[1 + n]))
        len = snprintf(reply, sizeof reply, "RTSP/1.0 302 Moved Temporarily\r\nCSeq: %s\r\nLocation: %s\r\n\r\n", cseq, location);
    else
        len = snprintf(reply, sizeof reply, "RTSP/1.0 404 Stream Not Found\r\nCSeq: %s\r\n\r\n", cseq);
    send(fd, reply, len < (int)sizeof reply ? len : (int)sizeof reply - 1, MSG_NOSIGNAL);
    if (log) {
        snprintf(line, sizeof line, "%s %s: %.3s", method, uri, reply + 9);
        log(line);
    }
}

/* Reads what a client sent; answers each whole request. Returns 0 once the connection is to be closed. */
static int serve(struct client *c, const char *name, const char *location, log_cb log)
{
    char *end;
    ssize_t got = recv(c->fd, c->buf + c->len, sizeof c->buf - 1 - c->len, 0);
    if (got <= 0)
        return 0;
    c->len += got;
    c->buf[c->len] = 0;
    while ((end = strstr(c->buf, "\r\n\r\n")) != NULL) {
        end[2] = 0;
        answer(c->fd, c->buf, name, location, log);
        c->len -= end + 4 - c->buf;
        memmove(c->buf, end + 4, c->len + 1);
    }
    return c->len < sizeof c->buf - 1;
}

/* Listens on the port, reports it and serves clients until *stop is 1; a start failure returns errno (> 0). */
static int run(unsigned short port, volatile unsigned char *stop, init_cb on_init, log_cb log,
               const char *name, const char *location, struct server **out)
{
    struct sockaddr_in addr = { .sin_family = AF_INET, .sin_port = htons(port), .sin_addr.s_addr = htonl(INADDR_ANY) };
    struct pollfd p[MAX_CLIENTS + 1];
    struct server *srv;
    char line[64];
    int i, one = 1, fd = socket(AF_INET, SOCK_STREAM, 0);
    *out = NULL;
    if (fd < 0)
        return errno ? errno : 1;
    setsockopt(fd, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    if (bind(fd, (struct sockaddr *)&addr, sizeof addr) < 0 || listen(fd, 16) < 0) {
        int err = errno ? errno : 1;
        close(fd);
        return err;
    }
    srv = calloc(1, sizeof *srv);
    for (i = 0; i < MAX_CLIENTS; i++)
        srv->c[i].fd = -1;
    *out = srv;
    if (log) {
        snprintf(line, sizeof line, "listening on port %u", port);
        log(line);
    }
    on_init(srv);
    while (!*stop) {
        p[0].fd = fd;
        p[0].events = POLLIN;
        for (i = 0; i < MAX_CLIENTS; i++) {
            p[i + 1].fd = srv->c[i].fd;
            p[i + 1].events = POLLIN;
        }
        if (poll(p, MAX_CLIENTS + 1, 100) <= 0)
            continue;
        for (i = 0; i < MAX_CLIENTS; i++) {
            if (srv->c[i].fd >= 0 && p[i + 1].revents && !serve(&srv->c[i], name, location, log)) {
                close(srv->c[i].fd);
                srv->c[i].fd = -1;
                srv->clients--;
            }
        }
        if (p[0].revents & POLLIN) {
            int cfd = accept(fd, NULL, NULL);
            for (i = 0; cfd >= 0 && i < MAX_CLIENTS && srv->c[i].fd >= 0; i++)
                ;
            if (cfd >= 0 && i == MAX_CLIENTS)
                close(cfd);
            else if (cfd >= 0) {
                srv->c[i].fd = cfd;
                srv->c[i].len = 0;
                srv->clients++;
            }
        }
    }
    *out = NULL;
    for (i = 0; i < MAX_CLIENTS; i++)
        if (srv->c[i].fd >= 0)
            close(srv->c[i].fd);
    close(fd);
    free(srv);
    return 0;
}

/* The backend transport (streamOverTcp) is the player's own choice here: it reads the source itself. */
API int runProxyServer(const char *rtspPath, const char *username, const char *password, const char *streamingName,
                       unsigned short port, volatile unsigned char *stopFlag, init_cb handler, log_cb loggingCallback,
                       int streamOverTcp, struct server **serverPtr)
{
    char location[2048];
    build_location(location, sizeof location, rtspPath, username, password);
    return run(port, stopFlag, handler, loggingCallback, streamingName, location, serverPtr);
}

API int runMediaServer(int port, volatile unsigned char *stopFlag, init_cb handler, struct server **serverPtr)
{
    return run((unsigned short)port, stopFlag, handler, NULL, NULL, NULL, serverPtr);
}

/* Whether a client connection is open now. */
API int isServerHasClients(struct server *serverPtr)
{
    return serverPtr && serverPtr->clients > 0;
}
