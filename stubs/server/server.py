#!/usr/bin/env python3
"""Stand-in for the servers of obdato that cannot be had: the company server (company list,
business download, company files), its gateway WSReturnXML.jsp, the anti-fake validation
service (Validate_service.jsp) and the update service (update.jsp).

The program reaches it as its HTTP proxy (http_proxy=http://localhost:PORT), so the addresses
written in the program stay as they are: a request carries the absolute URL and is routed here
on its path, whatever the host. Every answer is made from data/ beside this file:
  companies/<id>/company.txt  the company's name
  companies/<id>/files/       what a download of the company hands out: main.xml (plain here,
                              sent encrypted for the imei of the link), icons, pictures
  companies/<id>/remote/      interfaces the gateway answers with; {{name}} marks where the
                              posted value called name goes (a field of the posted screen, a
                              parameter of the address asked for, m = the imei)
  antifake.txt                registered anti-fake codes: code, product, page (tab-separated)
  versions.txt                released versions: version, download address (tab-separated)

Run: python3 stubs/server/server.py [PORT]   (PORT or OBDATO_SERVER_PORT, default 8088)
"""
import gzip
import mimetypes
import os
import re
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, quote, urlsplit
from xml.sax.saxutils import escape, unescape

QUOTES = {'&quot;': '"', '&apos;': "'"}  # FormCodeIdentify.XmlText escapes quotes too
DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'data')
COMPANIES = os.path.join(DATA, 'companies')
COMPANY_PATH = re.compile(r'^(.*/company/)([^/]+)/([^/]+)$')
XML = '<?xml version="1.0" encoding="UTF-8"?>'
checks = {}  # anti-fake code -> how many times it has been checked
checks_lock = threading.Lock()


def read(path):
    with open(path, 'rb') as f:
        return f.read()


def rows(name):
    """The tab-separated lines of a data file, comments (#) left out."""
    text = read(os.path.join(DATA, name)).decode('utf-8')
    return [line.split('\t') for line in text.splitlines() if line.strip() and not line.startswith('#')]


def company_file(cid, folder, name):
    path = os.path.join(COMPANIES, cid, folder, name)
    return path if cid in os.listdir(COMPANIES) and name in os.listdir(os.path.dirname(path)) else None


def company_name(cid):
    return read(os.path.join(COMPANIES, cid, 'company.txt')).decode('utf-8').strip()


def auth_code(data, key):
    """The program's CFileOperation.AuthCodeLC(byte[], byte[]): the same cipher both ways."""
    box = list(key) + list(range(len(key), 256))
    j = 0
    for i in range(256):
        j = (j + box[i] + i) % 256
        box[i], box[j] = box[j], box[i]
    out = bytearray(len(data))
    j = km = 0
    for i, b in enumerate(data):
        km = (km + 1) % 256
        j = (j + box[km]) % 256
        box[km], box[j] = box[j], box[km]
        out[i] = b ^ box[(box[km] + box[j]) % 256]
    return bytes(out)


def encrypt_main_xml(plain, imei):
    """main.xml as LoadXmlParse.loadXmlData and CFileOperation.DownloadFileList decode it: two
    header bytes (not "IN", which marks the fixed key), then AuthCodeLC keyed with the imei over
    the gzip of main.xml followed by the imei."""
    key = imei.encode('utf-8')
    return b'IM' + auth_code(gzip.compress(plain, mtime=0) + key, key)


def company_list(site, folder):
    """The <interface> that CFileOperation.DownLoadNewXml shows: a label and a btn per company,
    the btn's action 1 asking for the company's download address."""
    items = []
    for i, cid in enumerate(sorted(os.listdir(COMPANIES))):
        y = 10 + i * 30
        address = '%s%scompany/%s/download.jsp' % (site, folder, cid)
        items.append('<label x="0" y="%d"><mc>%s</mc></label>' % (y, escape(company_name(cid))))
        items.append('<btn id="%s" x="100" y="%d"><mc>下载</mc><ac id="1"><dz>%s</dz></ac></btn>'
                     % (escape(cid), y, escape(address)))
    return XML + '<interface><help>请选择公司，下载它的业务</help>' + ''.join(items) + '</interface>'


def download(site, cid, imei):
    """The <download> that CXMLParse.ParseDownloadXML reads; each link carries the imei."""
    files = sorted(os.listdir(os.path.join(COMPANIES, cid, 'files')))
    links = ''.join('<file name="%s">%s</file>' % (escape(f, {'"': '&quot;'}),
                                                    escape('%s%s?imei=%s' % (site, quote(f), quote(imei))))
                    for f in files)
    return (XML + '<download><companyid>%s</companyid><companyname>%s</companyname><filelist>%s</filelist></download>'
            % (escape(cid), escape(company_name(cid)), links))


def gateway(body):
    """LoadXmlParse.GetHttpXml posts GetbrPostData's XML: <appid><m>imei</m><dz>address</dz>
    <faceid><field>value</field>...</faceid></appid>. The address is not escaped by the program
    (it may hold a bare &), so the leaf elements are read one by one."""
    posted = {name: unescape(value, QUOTES) for name, value in re.findall(r'<([^<>/\s]+)>([^<]*)</\1>', body)}
    found = re.search(r'<dz>(.*?)</dz>', body, re.S)
    address = urlsplit(unescape(found.group(1)) if found else '')
    found = COMPANY_PATH.match(address.path)
    if not found or found.group(2) not in os.listdir(COMPANIES):
        return None
    site = '%s://%s%s%s/' % (address.scheme, address.netloc, found.group(1), found.group(2))
    if found.group(3) == 'download.jsp':
        return download(site, found.group(2), posted.get('m', ''))
    path = company_file(found.group(2), 'remote', found.group(3))
    if not path:
        return None
    values = dict(parse_qsl(address.query))
    values.update(posted)
    return re.sub(r'\{\{([^{}]+)\}\}', lambda marker: escape(values.get(marker.group(1), '')),
                  read(path).decode('utf-8'))


def validate(body):
    """SendMsg.CheckUpdate posts <Table>..<barcode>code</barcode>..</Table>: the code as scanned
    (MR*AC:code;;) or from the history (FW:code;). A registered code answers result 1, COUNT and
    the product page (FormCodeIdentify.xmlPath opens it) and msginfo (SendMsg.xmlPath shows it);
    any other answers result 0 and msginfo."""
    found = re.search(r'<barcode>([^<]*)</barcode>', body)
    code = re.sub(r'^(MR\*AC:|FW:)', '', unescape(found.group(1) if found else '', QUOTES).strip(), flags=re.I).rstrip(';')
    for registered, product, page in rows('antifake.txt'):
        if registered == code:
            with checks_lock:
                checks[code] = checks.get(code, 0) + 1
                count = checks[code]
            return (XML + '<Table><result>1</result><COUNT>%d</COUNT><url>%s</url><msginfo>%s</msginfo></Table>'
                    % (count, escape(page), escape('%s 是正品，此码第%d次查询' % (product, count))))
    return XML + '<Table><result>0</result><msginfo>%s</msginfo></Table>' % escape('防伪码 %s 未登记，谨防假冒' % code)


def version_key(version):
    return tuple(int(n) for n in re.findall(r'\d+', version))


def update(ver):
    """frmIndex.CheckUpdate reads three lines; ver is imei_version."""
    newest = max(rows('versions.txt'), key=lambda row: version_key(row[0]))
    newer = version_key(newest[0]) > version_key(ver.rsplit('_', 1)[-1])
    return 'exist=%d\r\nlastversion=%s\r\nurl=%s\r\n' % (newer, newest[0], newest[1] if newer else '')


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'  # answers Expect: 100-continue, as HttpWebRequest's POST asks

    def do_GET(self):
        url = urlsplit(self.path)
        query = dict(parse_qsl(url.query))
        site = '%s://%s' % (url.scheme or 'http', url.netloc or self.headers.get('Host', ''))
        if url.path.endswith('/CompanyList.jsp'):
            return self.answer(company_list(site, url.path[:url.path.rfind('/') + 1]))
        if url.path.endswith('/update.jsp'):
            return self.answer(update(query.get('ver', '')), 'text/plain; charset=UTF-8')
        found = COMPANY_PATH.match(url.path)
        path = found and company_file(found.group(2), 'files', found.group(3))
        if not path:
            return self.send_error(404)
        if found.group(3) == 'main.xml':
            return self.answer(encrypt_main_xml(read(path), query.get('imei', '')), 'application/octet-stream')
        self.answer(read(path), mimetypes.guess_type(path)[0] or 'application/octet-stream')

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length', 0))).decode('utf-8', 'replace')
        path = urlsplit(self.path).path
        if path.endswith('/WSReturnXML.jsp'):
            answer = gateway(body)
        elif path.endswith('/Validate_service.jsp'):
            answer = validate(body)
        else:
            answer = None
        if answer is None:
            return self.send_error(404)
        self.answer(answer)

    def answer(self, data, content_type='text/xml; charset=UTF-8'):
        if isinstance(data, str):
            data = data.encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == '__main__':
    port = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get('OBDATO_SERVER_PORT', '8088'))
    server = ThreadingHTTPServer(('127.0.0.1', port), Handler)
    print('obdato server stand-in on 127.0.0.1:%d' % port, flush=True)
    server.serve_forever()
