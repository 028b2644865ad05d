"""Stand-in for the outside HTTP servers that WBM_100 calls, reached as its HTTP proxy.

- The SMS gateway (smsapi.24x7sms.com): each message is stored as a file under
  <dir>/sms/<mobile number>/, and answered.
- The central upload server (upload.example, POST /api/GRNData): the JSON body is parsed and each
  record stored as <dir>/upload/<txn_no>.json. It answers {"Data":"Success"} only for a
  well-formed record with a txn_no, and an error otherwise.
"""
import argparse
import json
import os
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

parser = argparse.ArgumentParser()
parser.add_argument('--dir', default='/tmp/wbm_100_http')
parser.add_argument('--port', type=int, default=8099)
args = parser.parse_args()


def store(folder, name, text):
    os.makedirs(folder, exist_ok=True)
    with open(os.path.join(folder, name), 'w') as f:
        f.write(text)


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, text):
        body = text.encode()
        self.send_response(code)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        url = urlsplit(self.path)
        query = parse_qs(url.query)
        if url.hostname != 'smsapi.24x7sms.com' or not query.get('MobileNo') or 'Message' not in query:
            return self.answer(404, 'Not found')
        number = os.path.basename(query['MobileNo'][0])
        store(os.path.join(args.dir, 'sms', number), '%d.txt' % (time.time() * 1000000), query['Message'][0])
        self.answer(200, 'Message sent to ' + number)

    def do_POST(self):
        url = urlsplit(self.path)
        body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        if url.hostname != 'upload.example' or url.path != '/api/GRNData':
            return self.answer(404, 'Not found')
        try:
            records = json.loads(body)['Data']
            for record in records:
                if not record.get('txn_no'):
                    raise ValueError('no txn_no')
        except (ValueError, KeyError, TypeError, AttributeError) as e:
            return self.answer(400, json.dumps({'Data': 'Error: %s' % e}))
        for record in records:
            store(os.path.join(args.dir, 'upload'), os.path.basename(record['txn_no']) + '.json', json.dumps(record))
        self.answer(200, '{"Data":"Success"}')


ThreadingHTTPServer(('localhost', args.port), Handler).serve_forever()
