#!/usr/bin/env python3
"""Stand-in for the usage-tracking server (App.config TrackerUrl) and the error-report server
(App.config LoggerDsn), which can't be had. It listens on this machine, on the port given as its
argument, and prints each request it receives: the tracker's form fields, and for an error report
the event's level, message or exceptions. It answers every request with 200 and an empty object.

    python3 stubs/listener.py 8765
"""
import gzip
import json
import sys
import urllib.parse
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def read_body(self):
        if self.headers.get("Transfer-Encoding", "").lower() == "chunked":
            body = b""
            while True:
                size = int(self.rfile.readline().split(b";")[0], 16)
                if size == 0:
                    self.rfile.readline()
                    break
                body += self.rfile.read(size)
                self.rfile.readline()
        else:
            body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if self.headers.get("Content-Encoding", "").lower() == "gzip":
            body = gzip.decompress(body)
        return body

    def do_POST(self):
        body = self.read_body()
        if self.headers.get("Content-Type", "").startswith("application/x-www-form-urlencoded"):
            print("track", self.path, dict(urllib.parse.parse_qsl(body.decode("utf-8"))), flush=True)
        else:
            # A Sentry envelope: a header line, then pairs of item header and item payload.
            lines = body.decode("utf-8").split("\n")
            for header, payload in zip(lines[1::2], lines[2::2]):
                if json.loads(header).get("type") != "event":
                    continue
                event = json.loads(payload)
                exceptions = [
                    "%s: %s" % (e.get("type"), e.get("value"))
                    for e in event.get("exception", {}).get("values", [])
                ]
                message = event.get("logentry") or event.get("message") or {}
                text = message.get("formatted") or message.get("message") if isinstance(message, dict) else message
                print("report", self.path, event.get("level"), text or exceptions, flush=True)
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.end_headers()
        self.wfile.write(b"{}")

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
