#!/usr/bin/env python3
"""Stand-in for the auction sites (Yahoo! auctions closed search and aucfree) and the sign-in page.

A small local web server that builds, from data.json and by each request's query, the pages
that the program's parsers read. The program reaches it through the environment variable
VELREVAN_SITE (its root URL): a request for https://<host>/<path>?<query> comes here as
/<host>/<path>?<query>. Every request is logged with the cookies it carries.

    python3 stubs/AuctionSite/server.py [--port 8631] [--data data.json]
"""
import argparse
import datetime
import hashlib
import json
import os
import re
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote, urlsplit

YAHOO = "auctions.yahoo.co.jp"
AUCFREE = "aucfree.com"
LOGIN = "login.yahoo.co.jp"
COOKIES = ("B", "F", "Y", "T", "SSL", "_n")


def load(path):
    with open(path, encoding="utf-8") as f:
        data = json.load(f)
    today = datetime.date.today()
    paths = {c["id"]: c["path"] for c in data["categories"]}
    ids = {c["path"]: c["id"] for c in data["categories"]}
    for a in data["auctions"]:
        hour, minute = map(int, a["time"].split(":"))
        day = today - datetime.timedelta(days=a["ago"])
        a["end"] = datetime.datetime(day.year, day.month, day.day, hour, minute)
        levels = paths[a["category"]].split(" > ")
        # (id, name) of each level below the root, e.g. [(23140, "ファッション"), (23176, "時計"), ...]
        a["levels"] = [(ids[" > ".join(levels[:i + 1])], levels[i]) for i in range(1, len(levels))]
    data["auctions"].sort(key=lambda a: a["end"], reverse=True)
    return data


def words(text):
    """Splits a keyword into terms: "(a b)" is an OR group, "-w" excludes, "..." keeps a phrase."""
    terms = []
    for token in re.findall(r'-?[\(（][^\)）]*[\)）]|-?"[^"]*"|\S+', text or ""):
        negative = token.startswith("-") and len(token) > 1
        token = token[1:] if negative else token
        if token[:1] in "(（":
            alternatives = [w.strip('"') for w in re.split(r"\s+", token[1:-1].strip()) if w]
        else:
            alternatives = [token.strip('"')]
        terms.append((negative, alternatives))
    return terms


def matches(title, terms):
    title = title.lower()
    for negative, alternatives in terms:
        found = any(a.lower() in title for a in alternatives)
        if found == negative:
            return False
    return True


def number(query, name, default=0):
    try:
        return int(query.get(name, [default])[0])
    except ValueError:
        return default


def yahoo_filter(data, q):
    terms = words(q.get("p", [""])[0])
    cat, low, high = number(q, "auccat"), number(q, "aucminprice"), number(q, "aucmaxprice")
    state, store = number(q, "istatus"), number(q, "abatch")
    for a in data["auctions"]:
        if not matches(a["title"], terms):
            continue
        if cat > 1 and cat not in [i for i, _ in a["levels"]]:
            continue
        if (low and a["end_price"] < low) or (high and a["end_price"] > high):
            continue
        if (state == 1 and not a["new"]) or (state == 2 and a["new"]):
            continue
        if (store == 1 and not a["store"]) or (store == 2 and a["store"]):
            continue
        yield a


def aucfree_filter(data, q):
    terms = words(q.get("q", [""])[0]) + [(True, [w]) for w in q.get("nq", [""])[0].split()]
    seller, cat = q.get("seller", [""])[0], number(q, "c")
    low, high, state = number(q, "l"), number(q, "u"), q.get("itemstatus", [""])[0]
    start, end = q.get("from", ["0000-00"])[0], q.get("to", ["9999-99"])[0]
    for a in data["auctions"]:
        if not matches(a["title"], terms) or (seller and a["seller"] != seller):
            continue
        if cat > 1 and cat not in [i for i, _ in a["levels"]]:
            continue
        if (low and a["end_price"] < low) or (high and a["end_price"] > high):
            continue
        if (state == "new" and not a["new"]) or (state == "used" and a["new"]):
            continue
        if not start <= a["end"].strftime("%Y-%m") <= end:
            continue
        yield a


def page(body):
    return "<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\"></head>\n<body>\n" + body + "\n</body>\n</html>\n"


def yahoo_search(data, q):
    hits = list(yahoo_filter(data, q))
    b, n = max(1, number(q, "b", 1)), max(1, number(q, "n", 50))
    items = []
    for pos, a in enumerate(hits[b - 1:b - 1 + n], b):
        lines = ['<li class="Product">', '<div class="Product__detail">',
                 '<h3 class="Product__title"><a class="Product__titleLink" href="https://page.%s/jp/auction/%s" data-ylk="rsec:aal;catid:%d;pos:%d" title="%s">%s</a></h3>'
                 % (YAHOO, a["id"], a["category"], pos, a["title"], a["title"]),
                 '<ul class="Product__categoryItems">']
        lines += ['<li><a href="https://%s/category/list/%d/">%s</a></li>' % (YAHOO, i, name) for i, name in a["levels"]]
        lines += ['</ul>',
                  '<span class="Product__priceValue">{:,}円</span>'.format(a["start_price"]),
                  '<span class="u-fontSize14 u-textGray">{:,}円</span>'.format(a["end_price"]),
                  '<a class="Product__bid" href="https://%s/jp/show/bid_hist?aID=%s&typ=log">%d</a>' % (YAHOO, a["id"], a["bids"]),
                  '<a class="Product__closedSeller" href="https://%s/seller/%s">%s</a>' % (YAHOO, a["seller"], a["seller"]),
                  '<span class="Product__time">%s</span>' % a["end"].strftime("%m/%d %H:%M")]
        if a["new"]:
            lines.append('<span class="Product__icon Product__icon--unused">未使用</span>')
        if a["store"]:
            lines.append('<span class="Product__icon Product__icon--store">ストア</span>')
        lines += ['</div>', '</li>']
        items.append("\n".join(lines))
    body = ['<h2 class="SearchMode__title">「%s」の落札相場 {:,}件</h2>'.format(len(hits)) % q.get("p", [""])[0],
            '<div class="Products Products--list">', '<ul class="Products__items">'] + items + ['</ul>', '</div>']
    return page("\n".join(body))


def bids(a):
    """Winners (with status) then the other bids, highest price first."""
    rows = [(w, "落札者") for w in a["winners"]] if a["bids"] else []
    return rows + [(l, "") for l in a["losers"]]


def yahoo_history(data, q):
    a = find(data, q.get("aID", [""])[0])
    apg = max(1, number(q, "apg", 1))
    rows = ["<tr><th>入札者</th><th>入札額</th><th>数量</th><th>入札日時</th></tr>"]
    for bid, status in (bids(a) if a else [])[(apg - 1) * 50:apg * 50]:
        strong = "<strong>%s</strong>" % status if status else ""
        rows.append("<tr>\n<td><img src=\"/img/user.gif\" alt=\"\">%s / 評価：%d&nbsp;%s</td>\n<td>{:,} 円</td>\n<td>%d</td>\n<td>%s</td>\n</tr>".format(bid["price"])
                    % (bid["bidder"], bid["eva"], strong, bid.get("number", 1), a["end"].strftime("%m/%d %H:%M")))
    return page("<!-- BIDHISTORY -->\n<table>\n" + "\n".join(rows) + "\n</table>\n<!-- /BIDHISTORY -->")


def yahoo_category(data, q):
    cat = number(q, "auccat")
    path = next((c["path"] for c in data["categories"] if c["id"] == cat), "オークション")
    ids = {c["path"]: c["id"] for c in data["categories"]}
    levels = path.split(" > ")
    links = []
    for i, name in enumerate(levels):
        level_id = ids.get(" > ".join(levels[:i + 1]), 0)
        links.append('<li class="CategoryTree__item"><a href="https://%s/category/list/%d/" data-ylk="rsec:cat;pos:%d">%s</a></li>' % (YAHOO, level_id, level_id, name))
    return page('<ul class="CategoryTree__items">\n' + "\n".join(links) + "\n</ul>")


def category_csv(data):
    lines = ["カテゴリID,カテゴリパス"] + ["%d,%s" % (c["id"], c["path"]) for c in sorted(data["categories"], key=lambda c: c["path"])]
    return ("\r\n".join(lines) + "\r\n").encode("shift_jis")


def aucfree_search(data, q):
    hits = list(aucfree_filter(data, q))
    rows = ['<tr class="results_bid_ttl"><th>商品名</th><th>入札</th><th>落札価格</th><th>終了日時</th></tr>']
    for a in hits:
        rows.append("\n".join(['<tr class="results_bid hover_on">',
                               '<td class="results-title"><a class="item_title" href="/items/%s">%s</a></td>' % (a["id"], a["title"]),
                               '<td class="results-bid">%d件</td>' % a["bids"],
                               '<td class="results-price"><a class="item_price" href="/items/%s">{:,}円</a></td>'.format(a["end_price"]) % a["id"],
                               '<td class="results-limit">%s</td>' % a["end"].strftime("%Y/%m/%d %H:%M"),
                               '</tr>']))
    count = '<p class="result_num"><span>%d</span>～<span>%d</span>件目 / 約<span>%d</span>件</p>' % (1 if hits else 0, len(hits), len(hits))
    return page(count + '\n<table class="results">\n' + "\n".join(rows) + "\n</table>")


def aucfree_item(data, auction_id):
    a = find(data, auction_id)
    if a is None:
        return None
    links = ['<li><a href="/search?c=%d&amp;o=t2">%s</a></li>' % (i, name) for i, name in a["levels"]]
    body = ['<h1 class="item_title">%s<span class="item_id">(%s)</span></h1>' % (a["title"], a["id"]),
            '<div id="category_path">', '<ul>'] + links + ['</ul>', '</div>',
            '<dl class="start_price"><dt>開始価格</dt><dd>{:,}円</dd></dl>'.format(a["start_price"]),
            '<dl class="item_info"><dt>出品者</dt><dd id="dd_info01"><a href="/search?seller=%s">%s</a></dd></dl>' % (quote(a["seller"]), a["seller"]),
            '<dl class="item_state"><dt>商品の状態</dt><dd>%s</dd></dl>' % ("新品" if a["new"] else "中古")]
    return page("\n".join(body))


def aucfree_bidrank(data, auction_id):
    a = find(data, auction_id)
    rows = ["<tr><th>入札者</th><th>入札額</th><th>数量</th><th>日時</th></tr>"]
    for bid, status in bids(a) if a else []:
        strong = "<strong>%s</strong>" % status if status else ""
        rows.append("<tr>\n<td>%s&nbsp;/ 評価:%d%s</td>\n<td>{:,}円</td>\n<td>%d</td>\n<td>%s</td>\n</tr>".format(bid["price"])
                    % (bid["bidder"], bid["eva"], strong, bid.get("number", 1), a["end"].strftime("%Y/%m/%d %H:%M")))
    return page('<div id="wrap_list">\n<table>\n' + "\n".join(rows) + "\n</table>\n</div>")


def find(data, auction_id):
    return next((a for a in data["auctions"] if a["id"] == auction_id), None)


class Handler(BaseHTTPRequestHandler):
    data = None

    def log_message(self, fmt, *args):
        sys.stderr.write("%s %s cookie=[%s]\n" % (self.command, self.path, self.headers.get("Cookie", "")))
        sys.stderr.flush()

    def send(self, status, body, content_type="text/html; charset=utf-8", headers=()):
        body = body.encode("utf-8") if isinstance(body, str) else body
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        for name, value in headers:
            self.send_header(name, value)
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        url = urlsplit(self.path)
        host, _, path = url.path.lstrip("/").partition("/")
        q = parse_qs(url.query)
        body = None
        if host == YAHOO and path == "closedsearch/closedsearch":
            body = yahoo_search(self.data, q)
        elif host == YAHOO and path == "jp/show/bid_hist":
            body = yahoo_history(self.data, q)
        elif host == YAHOO and path == "search/search":
            body = yahoo_category(self.data, q)
        elif host == YAHOO and path == "category/list.csv":
            return self.send(200, category_csv(self.data), "text/csv; charset=Shift_JIS")
        elif host == AUCFREE and path == "search":
            body = aucfree_search(self.data, q)
        elif host == AUCFREE and path.startswith("items/bidrank/"):
            body = aucfree_bidrank(self.data, path[len("items/bidrank/"):])
        elif host == AUCFREE and path.startswith("items/"):
            body = aucfree_item(self.data, path[len("items/"):])
        if body is None:
            return self.send(404, page("Not Found"))
        self.send(200, body)

    def do_POST(self):
        url = urlsplit(self.path)
        length = int(self.headers.get("Content-Length", 0))
        form = parse_qs(self.rfile.read(length).decode("utf-8"))
        if url.path == "/%s/config/login" % LOGIN:
            body, cookies = sign_in(form)
            return self.send(200, body, headers=cookies)
        self.send(404, page("Not Found"))


def sign_in(form):
    """The sign-in service: for an ID and a non-empty password, sets the six cookies; refuses an empty password."""
    user, password = form.get("login", [""])[0], form.get("passwd", [""])[0]
    if not user or not password:
        return page("<p class=\"error\">IDまたはパスワードが正しくありません。</p>"), []
    token = hashlib.sha1(("%s:%s:%s" % (user, password, datetime.datetime.now().isoformat())).encode("utf-8")).hexdigest()
    cookies = [("Set-Cookie", "%s=%s%s; Path=/" % (name, name.strip("_"), token[i * 6:i * 6 + 6])) for i, name in enumerate(COOKIES)]
    return page("<p>ようこそ、%s さん</p>" % user), cookies


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=8631)
    parser.add_argument("--data", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "data.json"))
    args = parser.parse_args()
    Handler.data = load(args.data)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    sys.stderr.write("auction site stand-in on http://127.0.0.1:%d/\n" % args.port)
    server.serve_forever()


if __name__ == "__main__":
    main()
