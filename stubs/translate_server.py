#!/usr/bin/env python3
# STAND-IN for the online machine-translation service that GARVILINUtilities.TranslateText calls.
# It is not that service: it answers GET /translate_a/single?...&sl=..&tl=..&q=.. on 127.0.0.1 in
# the same array form, one segment [translated, source, None, None, 1] per sentence of q, and for
# en to vi translates word for word from glossary.txt beside it (lines english|vietnamese).
# Unknown words and placeholders such as %01%, -01- and _00_ pass through.
# Usage: python3 translate_server.py PORT
import json, os, re, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs

GLOSSARY = {}
with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'glossary.txt'), encoding='utf-8') as f:
    for line in f:
        if '|' in line:
            en, vi = line.rstrip('\r\n').split('|', 1)
            GLOSSARY[en.strip().lower()] = vi.strip()


def word(m):
    vi = GLOSSARY.get(m.group(0).lower())
    if vi is None:
        return m.group(0)
    return vi[0].upper() + vi[1:] if m.group(0)[0].isupper() else vi


def translate(text, sl, tl):
    if (sl, tl) != ('en', 'vi'):
        return text
    return re.sub(r"[A-Za-z]+(?:'[A-Za-z]+)?", word, text)


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if url.path != '/translate_a/single':
            self.send_error(404)
            return
        args = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        sl, tl = args.get('sl', ''), args.get('tl', '')
        sentences = [s for s in re.split(r'(?<=[.!?])\s+', args.get('q', '')) if s]
        body = json.dumps([[[translate(s, sl, tl), s, None, None, 1] for s in sentences], None, sl])
        data = body.encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'application/json; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == '__main__':
    ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
