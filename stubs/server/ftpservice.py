#!/usr/bin/env python3
# Stand-in for the league's FTP file server (the program's FTP downloads, AsyncFTP2): serves the
# series files of the sync web service's data folder (stubs/sample/service, see
# stubs/sample/README.md) read-only, in the layout of FileBase.RemoteFullFile: /<BaseDir>/<path in
# the game folder>. Each league logs in with its FTP_User (else User) and Password of league.json,
# the user and password its league ini token carries. Passive (PASV/EPSV) and active (PORT/EPRT)
# data connections both work; each data connection is reported on stdout ("passive" or
# "active <client port>"), so a test can see which mode and ports the program used. Files are read
# from disk on every request.
# Needs Debian's python3-pyftpdlib. The program always connects to port 21, and to the league's
# FTP_Host (league.json), so tests run this as root:
#   /usr/bin/python3 ftpservice.py [--port 21] [--data ../sample/service]   (--port 0: any free port)
import argparse, json, os, sys, threading, time
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.filesystems import AbstractedFS
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import ThreadedFTPServer


def read_json(path):
    try:
        with open(path, encoding='utf-8') as f:
            return json.load(f)
    except (OSError, ValueError):
        return None


class SeriesFS(AbstractedFS):
    """Home is <league>/series; /<BaseDir>/rest is <league>/series/<folder>/files/rest."""

    def _folder(self, base):
        # the series folder whose series.json names this BaseDir (default: the folder name)
        for name in os.listdir(self.root):
            info = read_json(os.path.join(self.root, name, 'series.json'))
            if info is not None and info.get('BaseDir', name).lower() == base.lower():
                return name
        return base

    def ftp2fs(self, ftppath):
        parts = [p for p in self.ftpnorm(ftppath).split('/') if p]
        if not parts:
            return self.root
        return os.path.join(self.root, self._folder(parts[0]), 'files', *parts[1:])

    def fs2ftp(self, fspath):
        p = os.path.normpath(fspath if os.path.isabs(fspath) else os.path.join(self.root, fspath))
        if not self.validpath(p):
            return '/'
        parts = [x for x in os.path.relpath(p, self.root).split(os.sep) if x not in ('', '.')]
        if not parts:
            return '/'
        info = read_json(os.path.join(self.root, parts[0], 'series.json')) or {}
        return '/' + '/'.join([info.get('BaseDir', parts[0])] + parts[2:])


class Handler(FTPHandler):
    def _make_eport(self, ip, port):
        print('active %d' % port, flush=True)
        return FTPHandler._make_eport(self, ip, port)

    def _make_epasv(self, extmode=False):
        print('passive', flush=True)
        return FTPHandler._make_epasv(self, extmode)


def end_with_parent(parent):
    # port 21 is fixed: end with the process that started this one, so none is left holding it
    while os.getppid() == parent:
        time.sleep(1)
    os._exit(0)


def main():
    ap = argparse.ArgumentParser(description='Stand-in for the league FTP server (series files, read-only).')
    ap.add_argument('--host', default='127.0.0.1')
    ap.add_argument('--port', type=int, default=21)
    ap.add_argument('--data', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'sample', 'service'))
    args = ap.parse_args()
    data = os.path.abspath(args.data)

    auth = DummyAuthorizer()
    for name in sorted(os.listdir(data)):
        cfg = read_json(os.path.join(data, name, 'league.json'))
        home = os.path.join(data, name, 'series')
        if cfg and cfg.get('User') and os.path.isdir(home):
            auth.add_user(cfg.get('FTP_User', cfg['User']), cfg.get('Password', ''), home, perm='elr')

    handler = Handler
    handler.authorizer = auth
    handler.abstracted_fs = SeriesFS
    handler.banner = 'league FTP stand-in'
    srv = ThreadedFTPServer((args.host, args.port), handler)
    threading.Thread(target=end_with_parent, args=(os.getppid(),), daemon=True).start()
    # the first line names the port, as the sync web service stand-in does
    print('ftp stand-in on %s:%d, data %s' % (args.host, srv.address[1], data), flush=True)
    srv.serve_forever(handle_exit=True)


if __name__ == '__main__':
    sys.exit(main())
