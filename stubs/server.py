#!/usr/bin/env python3
"""Stand-in HTTP server for the program's outside web services, on 127.0.0.1.

As an HTTP proxy it answers the public-IP check (checkip.dyndns.org) with the caller's own address.
"""
import http.server
import sys
from urllib.parse import urlsplit


class Handler(http.server.BaseHTTPRequestHandler):
    def send(self, code, body, kind):
        data = body.encode()
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        url = urlsplit(self.path)
        if url.hostname == "checkip.dyndns.org":
            self.send(200, "<html><head><title>Current IP Check</title></head><body>Current IP Address: %s</body></html>"
                      % self.client_address[0], "text/html")
        else:
            self.send(404, "not found", "text/plain")

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8085
    http.server.ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
