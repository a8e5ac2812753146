#!/usr/bin/python3
"""Stand-in for the device's FTP and FTPS service (loopback only).

Serves a folder on 127.0.0.1 with Debian's python3-pyftpdlib; --tls adds explicit TLS (AUTH TLS)
with a self-signed certificate for 127.0.0.1 (python3-openssl), made once and kept in
FTP_STAND_IN_DIR (/var/tmp/ftp-stand-in); --setup makes it and trusts it in Mono's user store with
cert-sync, idempotently, and exits, so the clients' certificate checks pass. The users come from the
arguments and get full permissions; the FACTORY account logs in with any password, since its
one-time password is derived from the device's secret, which a stand-in cannot know.
Like the device, it has c:\\ and d:\\bootloader\\ (made at start), takes drive paths with backslashes
("c:\\logs\\a.txt" is DIR/c/logs/a.txt) and lists folders in the device's style:
"name size|<DIR> dd/MM/yy HH:mm:ss".
Prints "ready" once it listens.

    /usr/bin/python3 stubs/ftp/ftp_server.py --setup
    /usr/bin/python3 stubs/ftp/ftp_server.py --root DIR --port PORT --user NAME:PASSWORD
        [--user NAME:PASSWORD ...] [--tls]
"""
import argparse
import glob
import os
import re
import subprocess
import sys
import time

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.filesystems import AbstractedFS
from pyftpdlib.handlers import FTPHandler, TLS_FTPHandler
from pyftpdlib.servers import FTPServer

FACTORY = "FACTORY"
PERMISSIONS = "elradfmwMT"
FOLDER = os.environ.get("FTP_STAND_IN_DIR", "/var/tmp/ftp-stand-in")
CERT = os.path.join(FOLDER, "ftp_server.pem")


class DeviceAuthorizer(DummyAuthorizer):
    """The given users, and FACTORY with any password."""

    def validate_authentication(self, username, password, handler):
        if username == FACTORY and username in self.user_table:
            return
        DummyAuthorizer.validate_authentication(self, username, password, handler)


class DeviceFS(AbstractedFS):
    """Drive paths with backslashes; listings in the device's style."""

    def ftpnorm(self, ftppath):
        ftppath = re.sub(r"^/?([A-Za-z]):", lambda m: "/" + m.group(1).lower(), ftppath.replace("\\", "/"))
        return AbstractedFS.ftpnorm(self, ftppath)

    def format_list(self, basedir, listing, ignore_err=True):
        for name in listing:
            try:
                st = self.lstat(os.path.join(basedir, name))
            except OSError:
                if ignore_err:
                    continue
                raise
            size = "<DIR>" if os.path.isdir(os.path.join(basedir, name)) else str(st.st_size)
            stamp = time.strftime("%d/%m/%y %H:%M:%S", time.localtime(st.st_mtime))
            yield ("%s %s %s\r\n" % (name, size, stamp)).encode("utf8")


def make_certificate():
    """Writes a self-signed certificate for 127.0.0.1 and its key to one PEM file, once."""
    if os.path.exists(CERT):
        return CERT
    from OpenSSL import crypto
    os.makedirs(FOLDER, exist_ok=True)
    key = crypto.PKey()
    key.generate_key(crypto.TYPE_RSA, 2048)
    cert = crypto.X509()
    cert.get_subject().CN = "127.0.0.1"
    cert.set_version(2)
    cert.set_serial_number(int(time.time()))
    cert.gmtime_adj_notBefore(-3600)
    cert.gmtime_adj_notAfter(10 * 365 * 24 * 3600)
    cert.set_issuer(cert.get_subject())
    cert.set_pubkey(key)
    cert.add_extensions([crypto.X509Extension(b"basicConstraints", True, b"CA:TRUE"),
                         crypto.X509Extension(b"subjectAltName", False, b"IP:127.0.0.1")])
    cert.sign(key, "sha256")
    with open(CERT, "wb") as pem:
        pem.write(crypto.dump_certificate(crypto.FILETYPE_PEM, cert))
        pem.write(crypto.dump_privatekey(crypto.FILETYPE_PEM, key))
    return CERT


def setup():
    """Trusts the certificate in Mono's user store with cert-sync. cert-sync drops the trusted
    certificates missing from its list, so the list also holds those already trusted there."""
    certificate = make_certificate()
    bundle = os.path.join(FOLDER, "trust.pem")
    with open(bundle, "wb") as out:
        for path in [certificate] + glob.glob(os.path.expanduser("~/.config/.mono/new-certs/Trust/*")):
            with open(path, "rb") as pem:
                out.write(pem.read())
    subprocess.run(["cert-sync", "--quiet", "--user", bundle], check=True, stdout=subprocess.DEVNULL)


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the device's FTP/FTPS service")
    parser.add_argument("--setup", action="store_true")
    parser.add_argument("--root", required="--setup" not in sys.argv)
    parser.add_argument("--port", type=int, required="--setup" not in sys.argv)
    parser.add_argument("--user", action="append", default=[], help="NAME:PASSWORD")
    parser.add_argument("--tls", action="store_true")
    args = parser.parse_args()
    if args.setup:
        setup()
        return

    root = os.path.abspath(args.root)
    for folder in (("c",), ("d", "bootloader")):  # the device's c:\ and d:\bootloader\
        os.makedirs(os.path.join(root, *folder), exist_ok=True)
    authorizer = DeviceAuthorizer()
    for user in args.user:
        name, _, password = user.partition(":")
        authorizer.add_user(name, password, root, perm=PERMISSIONS)
    if FACTORY not in authorizer.user_table:
        authorizer.add_user(FACTORY, "", root, perm=PERMISSIONS)

    handler = TLS_FTPHandler if args.tls else FTPHandler
    if args.tls:
        handler.certfile = make_certificate()
    handler.authorizer = authorizer
    handler.abstracted_fs = DeviceFS
    handler.permit_foreign_addresses = True

    server = FTPServer(("127.0.0.1", args.port), handler)
    print("ready", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
