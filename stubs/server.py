#!/usr/bin/env python3
"""Stand-in HTTP server for the program's outside web services, on 127.0.0.1.

As an HTTP proxy it answers the public-IP check (checkip.dyndns.org) with the caller's own address.
It stands in for Microsoft Graph and its sign-in: POST .../token issues client-credential tokens
that expire after MBX_TOKEN_LIFETIME seconds (default 5), and /v1.0/users/{id}/... serves the
mailbox of mailbox.json (mailFolders with $filter and $top, childFolders, messages, contacts, events).
"""
import http.server
import json
import os
import re
import secrets
import sys
import time
from urllib.parse import parse_qs, unquote, urlsplit

MAILBOX = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "mailbox.json")))
LIFETIME = int(os.environ.get("MBX_TOKEN_LIFETIME", "5"))
TOKENS = {}


def find(items, key, value):
    return next((item for item in items if item.get(key) == value), None)


def folder_by_id(folders, folder_id):
    for folder in folders:
        if folder["id"] == folder_id:
            return folder
        found = folder_by_id(folder.get("childFolders", []), folder_id)
        if found:
            return found
    return None


def listing(items, query):
    """The items as a Graph collection, narrowed by "displayName eq '...'" and $top."""
    match = re.fullmatch(r"displayName eq '(.*)'", query.get("$filter", [""])[0])
    if match:
        items = [i for i in items if i.get("displayName") == match.group(1).replace("''", "'")]
    items = items[:int(query.get("$top", ["10"])[0])]
    return {"value": [{k: v for k, v in i.items() if k not in ("childFolders", "messages")} for i in items]}


class Handler(http.server.BaseHTTPRequestHandler):
    def send(self, code, body, kind):
        data = body.encode()
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def error(self, code, name, message):
        self.send(code, json.dumps({"error": {"code": name, "message": message}}), "application/json")

    def do_POST(self):
        form = parse_qs(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode())
        client = MAILBOX["client"]
        if not urlsplit(self.path).path.endswith("/token"):
            self.send(404, "not found", "text/plain")
        elif form.get("client_id") != [client["id"]] or form.get("client_secret") != [client["secret"]]:
            self.send(401, json.dumps({"error": "invalid_client", "error_description": "AADSTS7000215: Invalid client secret provided."}), "application/json")
        else:
            token = secrets.token_hex(16)
            TOKENS[token] = time.time() + LIFETIME
            self.send(200, json.dumps({"token_type": "Bearer", "expires_in": LIFETIME, "access_token": token}), "application/json")

    def do_GET(self):
        url = urlsplit(self.path)
        if url.hostname == "checkip.dyndns.org":
            self.send(200, "<html><head><title>Current IP Check</title></head><body>Current IP Address: %s</body></html>"
                      % self.client_address[0], "text/html")
            return
        token = self.headers.get("Authorization", "").replace("Bearer ", "")
        if token not in TOKENS:
            return self.error(401, "InvalidAuthenticationToken", "CompactToken parsing failed with error code: 80049217")
        if TOKENS[token] < time.time():
            return self.error(401, "InvalidAuthenticationToken", "Lifetime validation failed, the token is expired.")
        parts = [unquote(p) for p in url.path.split("/") if p]
        query = parse_qs(url.query)
        user = MAILBOX["users"].get(parts[2]) if len(parts) > 3 and parts[:2] == ["v1.0", "users"] else None
        if user is None:
            return self.error(404, "ErrorInvalidUser", "The requested user is invalid.")
        rest = parts[3:]
        if rest == ["mailFolders"]:
            return self.send(200, json.dumps(listing(user["mailFolders"], query)), "application/json")
        kinds = {"mailFolders": ("mailFolders", {"childFolders": "childFolders", "messages": "messages"}),
                 "contactFolders": ("contactFolders", {"contacts": "contacts"}),
                 "calendars": ("calendars", {"events": "events"})}
        if len(rest) == 3 and rest[0] in kinds and rest[2] in kinds[rest[0]][1]:
            folder = folder_by_id(user[kinds[rest[0]][0]], rest[1])
            if folder is None:
                return self.error(404, "ErrorItemNotFound", "The specified object was not found in the store.")
            return self.send(200, json.dumps(listing(folder[kinds[rest[0]][1][rest[2]]], query)), "application/json")
        self.error(400, "BadRequest", "Unsupported request.")

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8085
    http.server.ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
