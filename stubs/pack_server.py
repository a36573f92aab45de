#!/usr/bin/env python3
"""Stand-in for the maker's pack server, for running and testing Ortak on this machine.

It does the server's work on 127.0.0.1: ortak-pack.php names the newest pack in stubs/packs/,
/packs/VERSION.zip sends that pack zipped, and ortak-learn.php appends the learning loop's
records to a JSONL file. Point Ortak at it with ORTAK_API=http://127.0.0.1:PORT/api.

    python3 stubs/pack_server.py PORT [RECORDS.jsonl]
"""
import hashlib
import io
import json
import os
import sys
import zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse

PACKS = os.path.join(os.path.dirname(os.path.abspath(__file__)), "packs")
RECORDS = os.path.abspath(sys.argv[2] if len(sys.argv) > 2 else "learn.jsonl")


def number(version):
    # Ordered by number, not by text: 1.10.0 comes after 1.9.0. Parts that are not numbers are 0.
    return [int(p) if p.isdigit() else 0 for p in version.split(".")]


def newest():
    versions = [d for d in os.listdir(PACKS) if os.path.isdir(os.path.join(PACKS, d))]
    return max(versions, key=number) if versions else None


def zipped(version):
    folder = os.path.join(PACKS, version)
    buf = io.BytesIO()
    with zipfile.ZipFile(buf, "w", zipfile.ZIP_DEFLATED) as z:
        for root, _, files in os.walk(folder):
            for name in sorted(files):
                full = os.path.join(root, name)
                z.write(full, os.path.relpath(full, folder))
    return buf.getvalue()


class Handler(BaseHTTPRequestHandler):
    def send(self, code, body, kind="application/json; charset=utf-8"):
        if isinstance(body, dict):
            body = json.dumps(body, ensure_ascii=False).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        path = urlparse(self.path).path
        if path == "/api/ortak-pack.php":
            # Whether the pack is newer than v is the app's decision; k is not judged here.
            v = newest()
            if v is None:
                return self.send(200, {"latest": "", "url": "", "sha256": "", "notes": "", "min_app": ""})
            with open(os.path.join(PACKS, v, "pack.json"), encoding="utf-8") as f:
                meta = json.load(f)
            return self.send(200, {
                "latest": v,
                "url": "http://%s/packs/%s.zip" % (self.headers.get("Host"), v),
                "sha256": hashlib.sha256(zipped(v)).hexdigest(),
                "notes": meta.get("notes", ""),
                "min_app": meta.get("min_app", ""),
            })
        name = os.path.basename(path)
        if path.startswith("/packs/") and name.endswith(".zip") and os.path.isdir(os.path.join(PACKS, name[:-4])):
            return self.send(200, zipped(name[:-4]), "application/zip")
        self.send(404, {"ok": False, "error": "nema"})

    def do_POST(self):
        if urlparse(self.path).path != "/api/ortak-learn.php":
            return self.send(404, {"ok": False, "error": "nema"})
        try:
            body = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8"))
        except ValueError:
            body = None
        if not isinstance(body, dict) or not body.get("install_id") or not isinstance(body.get("zapisi"), list):
            return self.send(200, {"ok": False, "error": "neispravan zahtev"})
        with open(RECORDS, "a", encoding="utf-8") as f:
            for z in body["zapisi"]:
                z = dict(z, install_id=body["install_id"], firma_hash=body.get("firma_hash", ""), nivo=body.get("nivo", ""))
                f.write(json.dumps(z, ensure_ascii=False) + "\n")
        self.send(200, {"ok": True})

    def log_message(self, fmt, *args):
        pass


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
    print("pack server stand-in on http://127.0.0.1:%d/api, records to %s" % (port, RECORDS), flush=True)
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
