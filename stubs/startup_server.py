#!/usr/bin/env python3
"""Stand-in for the vendor's startup server (nm05_startup.php), which cannot be reached here.

Usage: startup_server.py NEWEST_BUILD [PORT]
Listens on 127.0.0.1:PORT (default 8089) as an HTTP proxy target: the program keeps its URL and
is pointed here through http_proxy. Every GET is answered with NEWEST_BUILD, and the query the
program sent (build, cpu, win) is logged to standard output.
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        print("query: " + urlsplit(self.path).query, flush=True)
        body = sys.argv[1].encode("ascii")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


port = int(sys.argv[2]) if len(sys.argv) > 2 else 8089
server = HTTPServer(("127.0.0.1", port), Handler)
print("listening on 127.0.0.1:%d" % server.server_port, flush=True)
server.serve_forever()
