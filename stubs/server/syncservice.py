#!/usr/bin/env python3
# Stand-in for the league's sync web service: league configuration, series file index, file
# downloads (plain and compressed), sync check, transfer statistics, skin and viewer pages, all
# computed from a data folder (layout and league ini notes: stubs/sample/README.md).
# Reached as an HTTP proxy (http_proxy=http://127.0.0.1:PORT): requests come as absolute URIs for
# any host name and are routed by the path pieces found in host+path and by the query keys.
# It also stands in for the program's update server (AutoUpdate): files of <data>/update/stable and
# <data>/update/beta answer requests to the hosts Vars.AutoUpdateRemotePath(Beta) (see update_file).
# Usage: python3 syncservice.py [--port 8642] [--data ../sample/service]   (--port 0: any free port)
import argparse, datetime, gzip, hashlib, json, os, random, string, threading, time, zlib
from base64 import b64decode, b64encode
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlsplit

# URL pieces: Vars.WebSync_* are language keys that resolve to their own names in this build
# (HttpUrlBuilder concatenates them, so they may end up in the host name).
P_CFG, P_INDEX, P_FILE, P_ZFILE = 'phrWebSyncCfgPath', 'phrWebSyncIndexPath', 'phrWebSyncFilePath', 'phrWebSyncZFilePath'
P_CHECKFILE, P_EMPTY, P_SKIN = 'phrWebSyncCheckPath', 'phrWebSyncEmptyPath', 'phrWebSyncCustomer'
P_NEWS, P_CULTURE = 'phrWebSyncNewsFile', 'phrWebSyncCultureFile'
# Hidden strings as this build has them (h.dh.xxx() returns "xxx"): series start/end lines of the
# index (Syncer.ParseFileIndex), first line of the game file list (Syncer.ParseGameIndex), and the
# response header/marker AsyncHTTP reads to know a download came compressed.
IDX_START, IDX_END, GAME_START = 'cna', 'cnc', 'arw'
Z_HEADER, Z_MARK, Z_EXT = 'dut', 'abw', '.gz'
SALT_LEN = 7  # Vars._SyncSalt.Length: an array of 7 strings
# Answers HttpAccess.GetResponseErrorCode knows (first four characters of the body)
OK, WRONG_PASS, WRONG_USER, EXPIRED, NOT_ACTIVE, LOCKED, SYSTEM, NO_CONTENT = \
    '0001', '0401', '0300', '0200', '0400', '0423', '0000', '0404'
# The same refusals as HTTP status for file downloads, which go to disk: HttpAccess turns a
# protocol error into "#<status>", read as HttpResponseCode (401 WrongPass, 403 WrongUser, ...)
AS_STATUS = {WRONG_PASS: 401, WRONG_USER: 403, EXPIRED: 402, NOT_ACTIVE: 404, LOCKED: 423}
TICKS_1970 = 621355968000000000  # .NET ticks of 1970-01-01

STATS = {}
STATS_LOCK = threading.Lock()


def b64d(s):
    try:
        raw = b64decode(s + '=' * (-len(s) % 4))
    except ValueError:
        return None
    try:
        return raw.decode('utf-8')
    except UnicodeDecodeError:
        return raw.decode('latin-1')


def decode_param(s):
    # HttpUrlBuilder.EncodeUrlParam: Base64 (UTF-8) with a random digit after every full 5 characters
    plain = ''.join(s[i:i + 5] for i in range(0, len(s) - len(s) % 6, 6)) + s[len(s) - len(s) % 6:]
    return b64d(plain)


def ticks(path):
    # index time: UTC .NET ticks / 1000 (SyncFile.FromIndexLine multiplies by FileTimeResolutionServer)
    return (os.stat(path).st_mtime_ns // 100 + TICKS_1970) // 1000


def sha1(path):
    h = hashlib.sha1()
    with open(path, 'rb') as f:
        for block in iter(lambda: f.read(1 << 16), b''):
            h.update(block)
    return h.hexdigest()  # FileHash.ComputeFileHash: lower-case hex, no dashes


def walk(root):
    out = []
    for dirpath, dirs, files in os.walk(root):
        dirs.sort()
        for name in sorted(files):
            full = os.path.join(dirpath, name)
            out.append((os.path.relpath(full, root).replace(os.sep, '/'), full))
    return out


def index_lines(root):
    return ['%s|%d|%d|%s' % (rel, os.path.getsize(full), ticks(full), sha1(full)) for rel, full in walk(root)]


def newest(paths):
    return max([int(os.path.getmtime(p)) for p in paths if os.path.exists(p)] or [0])


def read_json(path, default=None):
    if not os.path.isfile(path):
        return default
    with open(path, encoding='utf-8') as f:
        return json.load(f)


class League:
    def __init__(self, folder):
        self.folder = folder
        self.cfg = read_json(os.path.join(folder, 'league.json'), {})
        self.id = int(self.cfg.get('CustomerId', 0))
        self.series = []
        sdir = os.path.join(folder, 'series')
        for base in sorted(os.listdir(sdir)) if os.path.isdir(sdir) else []:
            info = read_json(os.path.join(sdir, base, 'series.json'))
            if info is not None:
                info.setdefault('BaseDir', base)
                info['_dir'] = os.path.join(sdir, base)
                self.series.append(info)
        self.series.sort(key=lambda s: int(s.get('ID', 0)))

    def matches(self, ui):
        return (self.id > 0 and ui == str(self.id)) or b64d(ui) == self.cfg.get('User')

    def series_by_id(self, sid):
        return next((s for s in self.series if int(s.get('ID', 0)) == sid), None)

    def series_by_dir(self, base):
        return next((s for s in self.series if s['BaseDir'].lower() == base.lower()), None)

    def page(self, name, lang=None):
        # a viewer page, with a per-language variant first (readme.de.html)
        stem, ext = os.path.splitext(name)
        lang = lang if lang and lang.replace('-', '').isalnum() else None
        for cand in ([stem + '.' + lang + ext] if lang else []) + [name]:
            if os.path.isfile(cand):
                return cand
        return None

    def game_root(self, sim):
        return os.path.join(self.folder, 'gameindex', sim)


def find_league(data, q):
    # the league of the credentials (ui, up) and its state; returns (league, error answer)
    ui, up = q.get('ui', ''), q.get('up', '')
    for name in sorted(os.listdir(data)):
        if os.path.isfile(os.path.join(data, name, 'league.json')):
            lg = League(os.path.join(data, name))
            if lg.matches(ui):
                break
    else:
        return None, WRONG_USER
    if b64d(up) != lg.cfg.get('Password'):
        return None, WRONG_PASS
    if lg.cfg.get('NextServer'):
        return None, '#NEXT|' + lg.cfg['NextServer']
    if lg.cfg.get('Active', True) is False:
        return None, NOT_ACTIVE
    if lg.cfg.get('Expires') and lg.cfg['Expires'] < datetime.date.today().isoformat():
        # read back by Helper.ParseDateTime ("yyyy-MM-dd HH:mm:ss")
        return None, EXPIRED + ':' + (lg.cfg['Expires'] + ' 00:00:00')[:19]
    if lg.cfg.get('Locked'):
        return None, LOCKED
    return lg, None


def salted(pw):
    salt = lambda: ''.join(random.choice(string.ascii_letters) for _ in range(SALT_LEN))
    return b64encode((salt() + pw + salt()).encode('utf-8')).decode('ascii')


def page_mode(s, key, page):
    # ShowMode: None (-1) without a page, Off (0) by default when there is one
    return s.get(key, 0 if page else -1)


def config(lg, q):
    c = lg.cfg
    conf = {'RequiredSyncVersion': c.get('RequiredSyncVersion', '8.0.0.0'), 'CustomerId': lg.id,
            'Customer': c.get('Customer', c.get('User', '')), 'LeagueName': c.get('LeagueName', c.get('User', '')),
            'CompressionType': c.get('CompressionType', 'zlib'), 'Properties': c.get('Properties', 15),
            'Announcements': lg.page(os.path.join(lg.folder, 'announcements.html')) is not None,
            'GameIndexDate': newest([f for _, f in walk(lg.game_root(q.get('us', '')))]),
            'ConfiguredGames': sorted({s.get('Sim', '') for s in lg.series})}
    for key in ('FTP_Host', 'WebSync_IndexServer', 'WebSync_URL'):
        if key in c:
            conf[key] = c[key]
    if 'FTP_User' in c:
        conf['FTP_User'] = b64encode(c['FTP_User'].encode('utf-8')).decode('ascii')
    out = {'Config': conf, 'Series': []}
    if 'Styling' in c:
        style = dict(c['Styling'])
        skin = os.path.join(lg.folder, 'skin', style.get('skinFileName', ''))
        if os.path.isfile(skin):
            style['skinLastModified'] = int(os.path.getmtime(skin))
        out['Styling'] = style
    if c.get('DediServers'):
        out['DediServers'] = [{'Data': d} for d in c['DediServers']]
    for s in lg.series:
        files = [f for _, f in walk(os.path.join(s['_dir'], 'files'))]
        readme = lg.page(os.path.join(s['_dir'], 'readme.html'))
        chlog = lg.page(os.path.join(s['_dir'], 'changelog.html'))
        info = {k: v for k, v in s.items() if not k.startswith('_')}
        info.update({'LastIndexed': newest(files + [os.path.join(s['_dir'], 'series.json')]),
                     'ReadmeIndex': newest([readme]) if readme else 0,
                     'ReadmeMode': page_mode(s, 'ReadmeMode', readme),
                     'ChangeLogMode': page_mode(s, 'ChangeLogMode', chlog),
                     'Password': salted(s['Password']) if s.get('Password') else ''})
        out['Series'].append({'Info': info})
    return json.dumps(out, indent=1)


def file_index(lg, q):
    sim, sid, kind = q.get('us', ''), int(q.get('sid') or 0), int(q.get('liststyp') or 0)
    if kind == 1:  # SecuredListType.GameFilelist: the game's own files
        lines = index_lines(lg.game_root(sim))
        return '\n'.join([GAME_START + ' ' + sim] + lines) + '\n' if lines else NO_CONTENT
    if kind == 2:  # SecuredListType.GameIndexDate
        return str(newest([f for _, f in walk(lg.game_root(sim))]))
    out = []
    for s in lg.series:
        if (sid == 0 and s.get('Sim', '') == sim) or int(s.get('ID', 0)) == sid:
            out += [IDX_START + ' ' + s.get('Name', '').strip()] + index_lines(os.path.join(s['_dir'], 'files')) + [IDX_END]
    return '\n'.join(out) + '\n' if out else NO_CONTENT


def series_file(lg, q):
    # sfile is "/<BaseDir>/<path in the game folder>" (FileBase.RemoteFullFile)
    parts = [p for p in (decode_param(q.get('sfile', '')) or '').replace('\\', '/').split('/') if p]
    s = lg.series_by_dir(parts[0]) if parts else None
    if s is None or '..' in parts:
        return None, None
    root = os.path.join(s['_dir'], 'files')
    full = os.path.join(root, *parts[1:])
    return (full, '/'.join(parts[1:])) if os.path.isfile(full) else (None, None)


def record(lg, kind, q):
    with STATS_LOCK:
        mine = STATS.setdefault(os.path.basename(lg.folder), {})
        mine.setdefault(kind, []).append({k: v for k, v in q.items() if k != 'up'})
        if kind == 'transfers':  # bytes per series: transferred (ts) and over the wire (tsz)
            tot = mine.setdefault('totals', {}).setdefault(q.get('sid', '0'), [0, 0])
            tot[0] += int(q.get('ts') or 0)
            tot[1] += int(q.get('tsz') or 0)


# Update server: Vars.AutoUpdateRemotePath(Beta) are language keys that resolve to their own names,
# so they arrive as the host name; the path names a file of the update folder (version.txt first).
UPDATE_HOSTS = {'phrautoupdateremotepath': 'stable', 'phrautoupdateremotepathbeta': 'beta'}


def update_file(data, host, path):
    kind = UPDATE_HOSTS.get(host.split(':')[0].lower())
    if kind is None:
        return None
    parts = [p for p in unquote(path).split('/') if p]
    full = os.path.join(data, 'update', kind, *parts)
    return full if parts and '..' not in parts and os.path.isfile(full) else ''


class Handler(BaseHTTPRequestHandler):
    server_version = 'SyncServiceStandIn/1.0'

    def do_GET(self):
        u = urlsplit(self.path)
        host = u.netloc or self.headers.get('Host', '')
        q = {}
        for pair in filter(None, u.query.split('&')):  # raw: Base64 keeps its '+'
            k, _, v = pair.partition('=')
            q[unquote(k)] = unquote(v)
        target = (host + u.path).lower()
        try:
            self.route(target, u.path, q)
        except Exception as e:  # reported as the service's system error
            self.answer(500, (SYSTEM + ' ' + repr(e)).encode())

    def answer(self, code, body, ctype='text/plain; charset=utf-8', headers=(), compress_ok=True):
        hdrs = [('Content-Type', ctype)] + list(headers)
        if compress_ok and 'gzip' in self.headers.get('Accept-Encoding', '') and len(body) > 512:
            body = gzip.compress(body)
            hdrs.append(('Content-Encoding', 'gzip'))
        self.send_response(code)
        for k, v in hdrs + [('Content-Length', str(len(body))), ('Connection', 'close')]:
            self.send_header(k, v)
        self.end_headers()
        self.wfile.write(body)

    def text(self, s, code=200):
        self.answer(code, s.encode('utf-8'))

    def route(self, target, path, q):
        data = self.server.data
        if path == '/_stats':  # for tests: what the program reported
            with STATS_LOCK:
                return self.answer(200, json.dumps(STATS, indent=1).encode(), 'application/json')
        upd = update_file(data, target.split('/')[0], path)
        if upd is not None:
            if not upd:
                return self.text(NO_CONTENT + ' no update file', 404)
            with open(upd, 'rb') as f:
                return self.answer(200, f.read(), 'application/octet-stream')
        has = lambda piece: piece.lower() in target
        if not any(map(has, (P_CFG, P_INDEX, P_FILE, P_ZFILE, P_CHECKFILE, P_EMPTY, P_SKIN, P_NEWS, P_CULTURE))):
            return self.text(SYSTEM + ' unknown request', 404)
        downloads = has(P_FILE) or has(P_ZFILE) or has(P_SKIN)
        lg, err = find_league(data, q)
        if err:
            return self.text(err, AS_STATUS.get(err[:4], 503) if downloads else 200)
        if has(P_CFG):
            return self.text(config(lg, q))
        if has(P_INDEX):
            if 'ts' in q:  # transfer statistics (HttpUrlBuilder.GetTransferSizeUri)
                record(lg, 'transfers', q)
                return self.text(OK)
            record(lg, 'indexes', q)
            return self.text(file_index(lg, q))
        if has(P_ZFILE) or has(P_FILE):
            full, rel = series_file(lg, q)
            if full is None:
                return self.text(NO_CONTENT + ' file not found', 404)
            record(lg, 'downloads', {'compressed': '1' if has(P_ZFILE) else '0'})
            with open(full, 'rb') as f:
                body = f.read()
            if not has(P_ZFILE):
                return self.answer(200, body, 'application/octet-stream', compress_ok=False)
            gz = lg.cfg.get('CompressionType', 'zlib').lower() == 'gzip'
            body = gzip.compress(body, mtime=0) if gz else zlib.compress(body)
            name = os.path.basename(rel) + Z_EXT
            return self.answer(200, body, 'application/octet-stream', compress_ok=False, headers=[
                (Z_HEADER, 'attachment; %s="%s"' % (Z_MARK, name)),
                ('Content-Disposition', 'attachment; filename="%s"' % name)])
        if has(P_CHECKFILE):  # reference line of one file (HttpUrlBuilder.GetCheckFileUri)
            full, rel = series_file(lg, q)
            if full is None:
                return self.text(NO_CONTENT)
            return self.text('%s|%d|%d|%s' % (rel, os.path.getsize(full), ticks(full), sha1(full)))
        if has(P_SKIN):
            skin = os.path.join(lg.folder, 'skin', lg.cfg.get('Styling', {}).get('skinFileName', ''))
            if not os.path.isfile(skin):
                return self.text(NO_CONTENT, 404)
            with open(skin, 'rb') as f:
                return self.answer(200, f.read(), 'application/octet-stream', compress_ok=False)
        if has(P_CULTURE):
            record(lg, 'culture', {k: (b64d(v) if k != 'ui' else v) for k, v in q.items()})
            return self.text(OK)
        if has(P_NEWS):
            return self.html(lg.page(os.path.join(lg.folder, 'announcements.html')))
        # P_EMPTY: readme (sid, lg), change log (sid) or sync check (us, host, http)
        if 'sid' in q:
            s = lg.series_by_id(int(q['sid'] or 0))
            if s is None:
                return self.text(NO_CONTENT, 404)
            lang = b64d(q['lg']) if 'lg' in q else None
            return self.html(lg.page(os.path.join(s['_dir'], 'readme.html' if 'lg' in q else 'changelog.html'), lang))
        record(lg, 'syncchecks', q)
        return self.text(OK)

    def html(self, page):
        if page is None:
            return self.text(NO_CONTENT, 404)
        with open(page, 'rb') as f:
            self.answer(200, f.read(), 'text/html; charset=utf-8')


def end_with_parent(parent):
    # a test that is killed leaves no stand-in behind
    while os.getppid() == parent:
        time.sleep(1)
    os._exit(0)


def main():
    ap = argparse.ArgumentParser(description='Stand-in for the league sync web service (HTTP proxy form).')
    ap.add_argument('--port', type=int, default=8642)
    ap.add_argument('--data', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'sample', 'service'))
    args = ap.parse_args()
    srv = ThreadingHTTPServer(('127.0.0.1', args.port), Handler)
    srv.data = os.path.abspath(args.data)
    threading.Thread(target=end_with_parent, args=(os.getppid(),), daemon=True).start()
    # the first line names the port, so a test can start it with --port 0 and read the port back
    print('sync service stand-in on 127.0.0.1:%d, data %s' % (srv.server_port, srv.data), flush=True)
    srv.serve_forever()


if __name__ == '__main__':
    main()
