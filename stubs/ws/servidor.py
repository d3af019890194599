#!/usr/bin/env python3
"""Stand-in for the program's web service, which is not here: a small HTTP server on 127.0.0.1,
at the port given on its command line (0 takes a free one); its first line of output is its
address. /parametros answers the rows of parametros.json beside this file, read at each request.
/licencia stands in for the licence server and always refuses: one row with IdMembresia -81,
whatever RUC and key it is given."""
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlparse

DATOS = os.path.join(os.path.dirname(os.path.abspath(__file__)), "parametros.json")


class Servicio(BaseHTTPRequestHandler):
    def do_GET(self):
        ruta = urlparse(self.path).path
        if ruta == "/parametros":
            with open(DATOS, encoding="utf-8") as archivo:
                filas = json.load(archivo)
        elif ruta == "/licencia":
            filas = [{"IdMembresia": -81}]
        else:
            self.send_error(404)
            return
        cuerpo = json.dumps(filas).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(cuerpo)))
        self.end_headers()
        self.wfile.write(cuerpo)


servidor = HTTPServer(("127.0.0.1", int(sys.argv[1])), Servicio)
print("http://127.0.0.1:%d" % servidor.server_port, flush=True)
servidor.serve_forever()
