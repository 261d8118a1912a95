# Stand-in for 123Watermark's licence server (check123.php), which can't be reached from here.
# It always refuses: it answers 0 to every request, open and register alike, and prints the
# action and e-mail it was asked about. It listens on 127.0.0.1 on a free port, which it writes
# to the file named by its argument once it is ready.
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlparse, parse_qs


class Refuse(BaseHTTPRequestHandler):
    def do_GET(self):
        query = parse_qs(urlparse(self.path).query)
        print("licence: %s %s" % (query.get("action", [""])[0], query.get("email", [""])[0]), flush=True)
        self.send_response(200)
        self.send_header("Content-Length", "1")
        self.end_headers()
        self.wfile.write(b"0")

    def log_message(self, *args):
        pass


server = HTTPServer(("127.0.0.1", 0), Refuse)
with open(sys.argv[1], "w") as port_file:
    port_file.write(str(server.server_address[1]))
server.serve_forever()
