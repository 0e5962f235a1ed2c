#!/usr/bin/env python3
"""Stand-in for the OMDb API (www.omdbapi.com), which these machines cannot reach.

It answers the two calls that the project's OMDb clients make, from the films in films.json:
  ?s=TEXT  the films whose title contains TEXT (case ignored), as a "Search" list
  ?i=ID    the detail of one film
A request without apikey is refused, as OMDb does. Bound to 127.0.0.1 only.
Usage: python3 omdb.py [PORT]   (default 8765)
"""
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "films.json"), encoding="utf-8") as f:
    FILMS = json.load(f)

SEARCH_FIELDS = ("Title", "Year", "imdbID", "Type", "Poster")


def answer(query):
    """Answers (status, body) for the query string's parameters."""
    if not query.get("apikey", [""])[0]:
        return 401, {"Response": "False", "Error": "No API key provided."}
    if "i" in query:
        film = next((f for f in FILMS if f["imdbID"] == query["i"][0]), None)
        if film is None:
            return 200, {"Response": "False", "Error": "Incorrect IMDb ID."}
        return 200, dict(film, Response="True")
    if "s" in query:
        text = query["s"][0].lower()
        found = [{k: f[k] for k in SEARCH_FIELDS} for f in FILMS if text and text in f["Title"].lower()]
        if not found:
            return 200, {"Response": "False", "Error": "Movie not found!"}
        return 200, {"Search": found, "totalResults": str(len(found)), "Response": "True"}
    return 200, {"Response": "False", "Error": "Incorrect IMDb ID."}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        status, body = answer(parse_qs(urlparse(self.path).query))
        data = json.dumps(body).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print(f"OMDb stand-in on http://127.0.0.1:{port}/", flush=True)
    server.serve_forever()
