# Stands in for the trailer site: a proxy on 127.0.0.1:PORT (0: any, printed) serving stubs/site, else 404.
import http.server, os, sys

class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return os.path.join(os.path.dirname(__file__), 'site', path.split('/', 3)[3])

server = http.server.ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler)
print(server.server_port, flush=True)
server.serve_forever()
