#!/usr/bin/env python3
# Stand-in for the weather service: a small local server answering the Yahoo-style weather feed
# (city and current condition) for the location asked with ?w=, from the data file locations.txt
# beside it (or the one given). Usage: weather_server.py [port] [data file]; it binds 127.0.0.1.
import http.server
import os
import sys
import urllib.parse
from xml.sax.saxutils import quoteattr

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 8357
DATA = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), 'locations.txt')


def lookup(location):
    # Data lines: location, city and condition text, separated by tabs.
    with open(DATA, encoding='utf-8') as f:
        for line in f:
            fields = line.rstrip('\n').split('\t')
            if len(fields) == 3 and fields[0] == location:
                return fields[1], fields[2]
    return None


class Feed(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlparse(self.path)
        found = lookup(urllib.parse.parse_qs(url.query).get('w', [''])[0]) if url.path == '/forecastrss' else None
        if found is None:
            self.send_error(404)
            return
        body = ('<?xml version="1.0" encoding="UTF-8"?>\n'
                '<rss version="2.0" xmlns:yweather="http://xml.weather.yahoo.com/ns/rss/1.0"><channel>'
                '<yweather:location city=%s/><item><yweather:condition text=%s/></item>'
                '</channel></rss>\n' % (quoteattr(found[0]), quoteattr(found[1]))).encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == '__main__':
    http.server.ThreadingHTTPServer(('127.0.0.1', PORT), Feed).serve_forever()
