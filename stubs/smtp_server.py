"""Stand-in SMTP server for the providers' mail servers that EmailClass sends through.

It listens on port 587 of this machine, offers STARTTLS and AUTH, accepts only the login it is
started with, and saves each message it receives in a folder of its own under --dir: the whole
message as message.eml, the HTML or text body as body.html, and each attachment under its name.
Run with Debian's /usr/bin/python3 (python3-aiosmtpd).
"""
import argparse
import email
import email.policy
import os
import ssl
import time

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import SMTP, AuthResult, LoginPassword

parser = argparse.ArgumentParser()
parser.add_argument('--dir', default='/tmp/wbm_100_mail')
parser.add_argument('--user', default='sender@mail.example')
parser.add_argument('--password', default='12345')
parser.add_argument('--cert', required=True)
parser.add_argument('--key', required=True)
parser.add_argument('--port', type=int, default=587)
args = parser.parse_args()


def authenticator(server, session, envelope, mechanism, auth_data):
    ok = isinstance(auth_data, LoginPassword) and \
        auth_data.login.decode() == args.user and auth_data.password.decode() == args.password
    return AuthResult(success=ok, handled=False)


class Saver:
    async def handle_DATA(self, server, session, envelope):
        folder = os.path.join(args.dir, '%d-%d' % (time.time() * 1000, os.getpid()))
        os.makedirs(folder)
        with open(os.path.join(folder, 'message.eml'), 'wb') as f:
            f.write(envelope.original_content)
        message = email.message_from_bytes(envelope.original_content, policy=email.policy.default)
        for part in message.walk():
            if part.is_multipart():
                continue
            name = part.get_filename()
            if name:
                with open(os.path.join(folder, os.path.basename(name)), 'wb') as f:
                    f.write(part.get_payload(decode=True))
            else:
                with open(os.path.join(folder, 'body.html'), 'w') as f:
                    f.write(part.get_content())
        return '250 Message accepted'


# Mono's SmtpClient offers only TLS 1.0 on STARTTLS, which OpenSSL 3 refuses by default.
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.minimum_version = ssl.TLSVersion.TLSv1
context.set_ciphers('DEFAULT:@SECLEVEL=0')
context.load_cert_chain(args.cert, args.key)

# Mono's SmtpClient sends an HTML body as it is, in lines longer than RFC 5321's 1000 characters.
SMTP.line_length_limit = 1 << 20

os.makedirs(args.dir, exist_ok=True)
controller = Controller(Saver(), hostname='127.0.0.1', port=args.port, tls_context=context,
                        require_starttls=True, authenticator=authenticator, auth_require_tls=True)
controller.start()
while True:
    time.sleep(3600)
