#!/usr/bin/env python3
# Stand-in for the KnotMaker update server, for trying Help/Check for Updates without a network.
# A small HTTP server on 127.0.0.1 that answers every GET, whatever the path or host, with the
# Updates.xml file it is given (format: KnotMaker root with Release_Version, Test_Version,
# Drawings_Date, Tilesets_Date). The program keeps its own address and is pointed here as a proxy:
#   python3 update_server.py [Updates.xml] [port]        (defaults: ./Updates.xml next to this, 18080)
#   http_proxy=http://127.0.0.1:18080 mono KnotMaker.exe
# Each request is reported on stdout. A missing Updates.xml file gets a 404.
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
UPDATES = os.path.abspath(sys.argv[1]) if len(sys.argv) > 1 else os.path.join(HERE, "Updates.xml")
PORT = int(sys.argv[2]) if len(sys.argv) > 2 else 18080


class UpdatesHandler(BaseHTTPRequestHandler):
    def do_GET(self):
        # Read on every request, so the file can be edited while the server runs.
        try:
            with open(UPDATES, "rb") as xml:
                body, status = xml.read(), 200
        except OSError:
            body, status = b"Not Found", 404
        print("GET %s -> %d (%s)" % (self.path, status, UPDATES), flush=True)
        self.send_response(status)
        self.send_header("Content-Type", "text/xml" if status == 200 else "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


print("Serving %s on http://127.0.0.1:%d/ (any path)" % (UPDATES, PORT), flush=True)
HTTPServer(("127.0.0.1", PORT), UpdatesHandler).serve_forever()
