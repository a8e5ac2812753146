#!/usr/bin/python3
"""Stand-in for the authorization service (https://sas.example:8443/control/check).

A licence-like check, so it always refuses: every GET or POST of /control/check is answered
"REFUSED". Listens on 127.0.0.1 only. "sas.example" reaches it through a hosts entry for
127.0.0.1, and its self-signed certificate (python3-openssl) is made trusted in Mono's user store
with cert-sync; --setup does both, idempotently (as root), and exits. Prints "ready" once it
listens.

    /usr/bin/python3 stubs/sas/sas_server.py --setup
    /usr/bin/python3 stubs/sas/sas_server.py [--port 8443]
"""
import argparse
import glob
import http.server
import os
import ssl
import subprocess
import sys

HOST = "sas.example"
FOLDER = os.environ.get("SAS_STAND_IN_DIR", "/var/tmp/sas-stand-in")
CERT = os.path.join(FOLDER, "sas.crt")
KEY = os.path.join(FOLDER, "sas.key")


def setup():
    """Adds the hosts entry, makes the certificate once and trusts it in Mono's user store with
    cert-sync. cert-sync drops the trusted certificates missing from its list, so the list also
    holds those already trusted there."""
    with open("/etc/hosts") as hosts:
        known = any(HOST in line.split()[1:] for line in hosts if not line.startswith("#"))
    if not known:
        with open("/etc/hosts", "a") as hosts:
            hosts.write("127.0.0.1 %s\n" % HOST)
    if not os.path.exists(CERT):
        from OpenSSL import crypto
        os.makedirs(FOLDER, exist_ok=True)
        key = crypto.PKey()
        key.generate_key(crypto.TYPE_RSA, 2048)
        cert = crypto.X509()
        cert.get_subject().CN = HOST
        cert.set_version(2)
        cert.set_serial_number(1)
        cert.gmtime_adj_notBefore(-3600)
        cert.gmtime_adj_notAfter(10 * 365 * 24 * 3600)
        cert.set_issuer(cert.get_subject())
        cert.set_pubkey(key)
        cert.add_extensions([crypto.X509Extension(b"basicConstraints", True, b"CA:TRUE"),
                             crypto.X509Extension(b"subjectAltName", False, ("DNS:" + HOST).encode())])
        cert.sign(key, "sha256")
        with open(KEY, "wb") as out:
            out.write(crypto.dump_privatekey(crypto.FILETYPE_PEM, key))
        with open(CERT, "wb") as out:
            out.write(crypto.dump_certificate(crypto.FILETYPE_PEM, cert))
    bundle = os.path.join(FOLDER, "trust.pem")
    with open(bundle, "wb") as out:
        for path in [CERT] + glob.glob(os.path.expanduser("~/.config/.mono/new-certs/Trust/*")):
            with open(path, "rb") as pem:
                out.write(pem.read())
    subprocess.run(["cert-sync", "--quiet", "--user", bundle], check=True, stdout=subprocess.DEVNULL)


class CheckHandler(http.server.BaseHTTPRequestHandler):
    def answer(self):
        if self.command == "POST":
            self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if self.path.split("?")[0] != "/control/check":
            self.send_error(404)
            return
        body = b"REFUSED\n"
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    do_GET = answer
    do_POST = answer


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the authorization service")
    parser.add_argument("--port", type=int, default=8443)
    parser.add_argument("--setup", action="store_true")
    args = parser.parse_args()
    if args.setup:
        setup()
        return
    server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), CheckHandler)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(CERT, KEY)
    server.socket = context.wrap_socket(server.socket, server_side=True)
    print("ready", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
