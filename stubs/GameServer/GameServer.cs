// Stand-in for the game's server: a plain TCP line server on 127.0.0.1. It keeps accounts and their values in memory and
// answers each request line "seq|TYPE|token|..." with "seq|TYPE|token|..." (or a SERVER_MSG_* type) from what was sent
// before and from serverdata.json beside it (its image names become file:// URLs of the blank images beside it).
// Tokens escape '\' as "\\", '|' as "\p", CR/LF as "\r"/"\n". seq 0 = push.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public class GameServer
    {
        class Account
        {
            public string Uid;
            public Dictionary<string, string> Values = new Dictionary<string, string>();
            public SortedDictionary<int, int> Items = new SortedDictionary<int, int>();
            public List<string> Coupons = new List<string>();
        }

        class Client
        {
            public TcpClient Tcp;
            public StreamWriter Writer;
            public Account Login;
        }

        readonly object m_lock = new object();
        readonly JsonObject m_data;
        readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
        readonly HashSet<string> m_usedCoupons = new HashSet<string>();
        readonly List<Client> m_clients = new List<Client>();
        TcpListener m_listener;

        public GameServer(string dataPath = null)
        {
            dataPath = Path.GetFullPath(dataPath ?? Path.Combine(AppContext.BaseDirectory, "serverdata.json"));
            m_data = JsonNode.Parse(File.ReadAllText(dataPath)).AsObject();
            // 이미지 이름 (banner/x.png) 은 이 파일 옆 폴더의 file:// 주소로
            string dir = Path.GetDirectoryName(dataPath);
            Func<JsonNode, JsonNode> url = n => (string)n is string t && t.EndsWith(".png") && !t.Contains("://") ? (JsonNode)new Uri(Path.Combine(dir, t)).AbsoluteUri : n.DeepClone();
            foreach (KeyValuePair<string, JsonNode> kv in m_data["public"].AsObject().ToList())
                m_data["public"][kv.Key] = new JsonArray(kv.Value.AsArray().Select(url).ToArray());
            foreach (JsonNode pack in m_data["package_db"].AsArray()) pack["img_url"] = url(pack["img_url"]);
        }

        /// <summary>--port N, else ServerPort of Assets/Resources/ClientSettings/BuildSettings.json found upward from here, else 7001.</summary>
        public static int ReadPort(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            if (i >= 0 && i + 1 < args.Length) return int.Parse(args[i + 1]);
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string f = Path.Combine(d.FullName, "Assets", "Resources", "ClientSettings", "BuildSettings.json");
                    if (File.Exists(f)) return (int)JsonNode.Parse(File.ReadAllText(f))["ServerPort"];
                }
            }
            return 7001;
        }

        public void Start(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start(m_listener);
        }

        public void Stop()
        {
            m_listener?.Stop();
            m_listener = null;
            lock (m_lock)
            {
                foreach (Client c in m_clients) c.Tcp.Close();
                m_clients.Clear();
            }
        }

        /// <summary>Forget every account, login and used coupon.</summary>
        public void Reset()
        {
            lock (m_lock)
            {
                m_accounts.Clear();
                m_usedCoupons.Clear();
                foreach (Client c in m_clients) c.Login = null;
            }
        }

        /// <summary>Push SERVER_ALERT to every connected client.</summary>
        public void Alert(string text)
        {
            lock (m_lock)
            {
                foreach (Client c in m_clients) Write(c, "0", new List<string> { "SERVER_ALERT", text });
            }
        }

        /// <summary>Block an account until a time written yyyy-MM-dd-HH-mm; its logins answer SERVER_MSG_BLOCK_USER.</summary>
        public bool Block(string uid, string until, string reason)
        {
            lock (m_lock)
            {
                if (!m_accounts.TryGetValue(uid, out Account acc)) return false;
                acc.Values["block_until"] = until;
                acc.Values["block_reason"] = reason;
                return true;
            }
        }

        void AcceptLoop(object listener)
        {
            try
            {
                while (true)
                {
                    TcpClient tcp = ((TcpListener)listener).AcceptTcpClient();
                    Client c = new Client { Tcp = tcp, Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" } };
                    lock (m_lock) m_clients.Add(c);
                    new Thread(ReadLoop) { IsBackground = true }.Start(c);
                }
            }
            catch (Exception) { }
        }

        void ReadLoop(object o)
        {
            Client c = (Client)o;
            try
            {
                StreamReader reader = new StreamReader(c.Tcp.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    List<string> f = Split(line);
                    lock (m_lock)
                    {
                        List<string> reply = f.Count < 2 || f[1] == "" ? R("SERVER_MSG_EMPTY_PACKET") : Answer(c, f[1], f.Skip(2).ToArray());
                        Write(c, f[0], reply);
                    }
                }
            }
            catch (Exception) { }
            lock (m_lock) m_clients.Remove(c);
            c.Tcp.Close();
        }

        static void Write(Client c, string seq, List<string> reply)
        {
            try { c.Writer.WriteLine(seq + "|" + string.Join("|", reply.Select(Escape))); }
            catch (Exception) { }
        }

        public static string Escape(string s)
        {
            return (s ?? "").Replace("\\", "\\\\").Replace("|", "\\p").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        public static List<string> Split(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (ch == '|') { fields.Add(sb.ToString()); sb.Clear(); }
                else if (ch == '\\' && i + 1 < line.Length)
                {
                    char e = line[++i];
                    sb.Append(e == 'p' ? '|' : e == 'n' ? '\n' : e == 'r' ? '\r' : e);
                }
                else sb.Append(ch);
            }
            fields.Add(sb.ToString());
            return fields;
        }

        static List<string> R(string type, params string[] tokens)
        {
            List<string> r = new List<string> { type };
            r.AddRange(tokens);
            return r;
        }

        static string Get(Account acc, string key)
        {
            return acc.Values.TryGetValue(key, out string v) ? v : "";
        }

        static int Int(Account acc, string key)
        {
            int.TryParse(Get(acc, key), out int v);
            return v;
        }

        Account NewAccount()
        {
            Account acc = new Account { Uid = Guid.NewGuid().ToString("N").Substring(0, 24) };
            foreach (KeyValuePair<string, JsonNode> kv in m_data["start"].AsObject()) acc.Values[kv.Key] = (string)kv.Value;
            m_accounts[acc.Uid] = acc;
            return acc;
        }

        Account Find(string key, string value)
        {
            return m_accounts.Values.FirstOrDefault(a => value != "" && Get(a, key) == value);
        }

        List<string> Answer(Client c, string type, string[] a)
        {
            Func<int, string> A = i => i < a.Length ? a[i] : "";
            Account acc;
            switch (type)
            {
                case "PUBLIC_VALUE":
                    JsonArray pub = m_data["public"][A(0)] as JsonArray;
                    return pub == null ? R("SERVER_MSG_REQ_INVALID_VAL") : R(type, pub.Select(n => (string)n).ToArray());
                case "QUICK_JOIN":
                    // 단말기에 저장된 소셜 타입, id 로 (다음 SOCIAL_LOGIN 이 이 계정을 찾는다)
                    acc = NewAccount();
                    acc.Values["social_type"] = A(0);
                    acc.Values["social_id"] = A(1);
                    return R(type, acc.Uid);
                case "QUICK_LOGIN":
                    m_accounts.TryGetValue(A(0), out acc);
                    return LoginReply(c, acc, type, true);
                case "LOGIN":
                    m_accounts.TryGetValue(A(0), out acc);
                    return LoginReply(c, acc, type, acc == null || Get(acc, "password") == A(1));
                case "LOGIN_LOSTPASS":
                    m_accounts.TryGetValue(A(0), out acc);
                    return LoginReply(c, acc, type, acc == null || Get(acc, "answer") == A(1));
                case "SOCIAL_LOGIN":
                    acc = m_accounts.Values.FirstOrDefault(x => Get(x, "social_type") == A(0) && A(1) != "" && Get(x, "social_id") == A(1));
                    return LoginReply(c, acc, type, true);
                case "FIND_ID":
                    acc = Find("id", A(0));
                    return acc == null ? R("SERVER_MSG_NOT_FOUND_ID") : R(type, acc.Uid, Get(acc, "question"));
                case "JOIN":
                    if (A(0) == "") return R("SERVER_MSG_REQ_INVALID_VAL");
                    if (Find("id", A(0)) != null) return R("SERVER_MSG_ALREADY_USE_VAL");
                    acc = NewAccount();
                    acc.Values["id"] = A(0);
                    acc.Values["password"] = A(1);
                    acc.Values["question"] = A(2);
                    acc.Values["answer"] = A(3);
                    return R(type, acc.Uid);
            }

            if (type == "LOGOUT")
            {
                c.Login = null;
                return R(type);
            }
            acc = c.Login;
            if (acc == null || !m_accounts.ContainsKey(acc.Uid)) return R("SERVER_MSG_LOGIN_FIRST");
            Refill(acc);
            switch (type)
            {
                case "KILL_ME":
                    Console.WriteLine("[KILL_ME] " + acc.Uid + ": " + A(0));
                    m_accounts.Remove(acc.Uid);
                    c.Login = null;
                    return R(type, "ok");
                case "VALUE_GET":
                    return A(0) == "password" || A(0) == "answer" ? R("SERVER_MSG_REQ_INVALID_VAL") : R(type, Get(acc, A(0)));
                case "VALUE_SET":
                    if (A(0) == "" || A(0) == "id") return R("SERVER_MSG_REQ_INVALID_VAL");
                    acc.Values[A(0)] = A(1);
                    return R(type);
                case "VALUE_ADD":
                    {
                        if (!int.TryParse(A(1), out int delta) || (Get(acc, A(0)) != "" && !int.TryParse(Get(acc, A(0)), out _)))
                            return R("SERVER_MSG_REQ_INVALID_VAL");
                        int now = Int(acc, A(0)) + delta;
                        if (now < 0) return R("SERVER_MSG_FAIL");
                        acc.Values[A(0)] = now.ToString();
                        return R(type, now.ToString());
                    }
                case "SOCIAL_LINK":
                    {
                        Account other = m_accounts.Values.FirstOrDefault(x => Get(x, "social_type") == A(0) && Get(x, "social_id") == A(1));
                        if (A(1) == "") return R("SERVER_MSG_REQ_INVALID_VAL");
                        if (other != null && other != acc) return R("SERVER_MSG_ALREADY_USE_VAL");
                        acc.Values["social_type"] = A(0);
                        acc.Values["social_id"] = A(1);
                        return R(type, "ok");
                    }
                case "MAIL_ADMIN":
                    Console.WriteLine("[MAIL_ADMIN] " + acc.Uid + " [" + A(2) + "] " + A(0) + ": " + A(1));
                    return R(type, "ok");
                case "INVEN_MONEY":
                    return R(type, Money(acc));
                case "INVEN_DB":
                    return R(type, "ok", m_data["price_db"].ToJsonString());
                case "INVEN_NOW":
                    return R(type, "ok", Inven(acc));
                case "PAKAGE_DB":
                    return R(type, "db", m_data["package_db"].ToJsonString());
                case "PAKAGE_BUY":
                    return Pakage_Buy(acc, A(0));
                case "INVEN_BUY":
                    // 별은 단말기에 있다: 보낸 잔액으로 사고, 남은 별을 돌려준다
                    acc.Values["gem"] = A(1);
                    return Inven_Change(acc, type, A(0));
                case "INVEN_SELL":
                case "INVEN_USE":
                    return Inven_Change(acc, type, A(0));
                case "COUPON":
                    return R(type, Coupon(acc, A(0)));
                case "PAY_LOG":
                    Console.WriteLine("[PAY_LOG] " + acc.Uid + " " + A(0) + " " + A(1) + " " + A(5));
                    return R(type, "ok");
                case "PAY_AD_LOG":
                    Console.WriteLine("[PAY_AD_LOG] " + acc.Uid + " " + A(0) + " " + A(1) + " " + A(2));
                    return R(type);
            }
            return R("SERVER_MSG_TYPE_NOT_FOUND");
        }

        List<string> LoginReply(Client c, Account acc, string type, bool passOk)
        {
            if (acc == null) return R("SERVER_MSG_NOT_FOUND_ID");
            if (!passOk) return R("SERVER_MSG_PASSWORD_WRONG");
            if (DateTime.TryParseExact(Get(acc, "block_until"), "yyyy-MM-dd-HH-mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime until)
                && until > DateTime.Now)
                return R("SERVER_MSG_BLOCK_USER", Get(acc, "block_until"), Get(acc, "block_reason"));
            // 하루 첫 로그인마다 출석 +1 (login_goods 의 날 수를 넘으면 1 부터)
            string today = DateTime.Now.ToString("yyyyMMdd");
            if (Get(acc, "last_day") != today)
            {
                acc.Values["last_day"] = today;
                acc.Values["login_combo"] = (Int(acc, "login_combo") % int.Parse((string)m_data["public"]["login_goods"][1]) + 1).ToString();
                // 그날의 출석 보상 (Lo(combo-1) 의 "id:개수") 을 가방에
                string[] goods = ((string)m_data["public"]["login_goods"][1 + 2 * Int(acc, "login_combo")]).Split(':');
                acc.Items.TryGetValue(int.Parse(goods[0]), out int have);
                acc.Items[int.Parse(goods[0])] = have + int.Parse(goods[1]);
            }
            Refill(acc);
            c.Login = acc;
            return R(type, acc.Uid, Get(acc, "id"), Get(acc, "social_type"), Get(acc, "social_id"), Get(acc, "nick"),
                Get(acc, "gold"), Get(acc, "heart"), Get(acc, "heart_max"), Get(acc, "heart_sec"), Get(acc, "heart2"), Get(acc, "heart2_max"),
                Get(acc, "new_mail"));
        }

        static string[] Money(Account acc)
        {
            return new[] { "gold", "heart", "heart_max", "heart_sec", "heart2", "heart2_max", "heart2_sec" }.Select(k => Get(acc, k)).ToArray();
        }

        static string Inven(Account acc)
        {
            JsonArray list = new JsonArray();
            foreach (KeyValuePair<int, int> kv in acc.Items) list.Add(new JsonObject { ["id"] = kv.Key, ["count"] = kv.Value });
            return new JsonObject { ["max"] = Int(acc, "inven_max"), ["item_list"] = list }.ToJsonString();
        }

        List<string> Inven_Change(Account acc, string type, string arg)
        {
            string[] p = arg.Split(':');
            if (p.Length != 2 || !int.TryParse(p[0], out int id) || !int.TryParse(p[1], out int n) || n <= 0)
                return R("SERVER_MSG_REQ_INVALID_VAL");
            JsonNode entry = m_data["price_db"].AsArray().FirstOrDefault(e => (int)e["id"] == id || (type == "INVEN_BUY" && (int)e["uid"] == id));
            acc.Items.TryGetValue(entry == null ? id : (int)entry["id"], out int have);
            string[] cur = { "gem", "gold", "heart" };
            if (type == "INVEN_BUY")
            {
                if (entry == null || !(bool)entry["is_buy"]) return R(type, "item");
                foreach (string k in cur)
                    if (Int(acc, k) < (int)entry["buy_" + k] * n) return R(type, k);
                if (have == 0 && acc.Items.Count >= Int(acc, "inven_max")) return R(type, "space");
                foreach (string k in cur) acc.Values[k] = (Int(acc, k) - (int)entry["buy_" + k] * n).ToString();
                acc.Items[(int)entry["id"]] = have + n;
            }
            else
            {
                if (have < n || (type == "INVEN_SELL" && (entry == null || !(bool)entry["is_sell"]))) return R(type, "fail");
                if (type == "INVEN_SELL")
                    foreach (string k in cur) acc.Values[k] = (Int(acc, k) + (int)entry["sell_" + k] * n).ToString();
                if (have == n) acc.Items.Remove(id);
                else acc.Items[id] = have - n;
            }
            List<string> r = R(type, "ok", Inven(acc));
            r.AddRange(Money(acc));
            if (type == "INVEN_BUY") r.Add(Get(acc, "gem"));
            return r;
        }

        // 하트: 최대보다 적으면 heart_interval 초마다 하나 (heart_time, heart2_time: 다음 하나가 오는 때),
        // heart_sec, heart2_sec 은 그때까지 남은 초
        void Refill(Account acc)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), step = (long)m_data["heart_interval"];
            foreach (string k in new[] { "heart", "heart2" })
            {
                long.TryParse(Get(acc, k + "_time"), out long due);
                if (due == 0) due = now + step;
                for (; due <= now && Int(acc, k) < Int(acc, k + "_max"); due += step) acc.Values[k] = (Int(acc, k) + 1).ToString();
                bool full = Int(acc, k) >= Int(acc, k + "_max");
                acc.Values[k + "_time"] = full ? "" : due.ToString();
                acc.Values[k + "_sec"] = full ? "0" : (due - now).ToString();
            }
        }

        // 패키지: 목록에 보이는 값 하나 (gem, gold, heart 순으로 처음 > 0) 를 내고 items 를 받는다
        List<string> Pakage_Buy(Account acc, string pid)
        {
            JsonNode pack = m_data["package_db"].AsArray().FirstOrDefault(e => (string)e["pid"] == pid);
            if (pack == null) return R("SERVER_MSG_REQ_INVALID_VAL");
            string k = new[] { "gem", "gold", "heart" }.FirstOrDefault(x => (int)pack["buy_" + x] > 0);
            int price = k == null ? 0 : (int)pack["buy_" + k];
            if (k != null && Int(acc, k) < price) return R("PAKAGE_BUY", k);
            JsonArray items = pack["items"].AsArray();
            if (acc.Items.Count + items.Count(e => !acc.Items.ContainsKey((int)e["id"])) > Int(acc, "inven_max")) return R("PAKAGE_BUY", "space");
            if (k != null) acc.Values[k] = (Int(acc, k) - price).ToString();
            foreach (JsonNode e in items)
            {
                acc.Items.TryGetValue((int)e["id"], out int have);
                acc.Items[(int)e["id"]] = have + (int)e["count"];
            }
            List<string> r = R("PAKAGE_BUY", "ok", Inven(acc));
            r.AddRange(Money(acc));
            return r;
        }

        string[] Coupon(Account acc, string code)
        {
            JsonNode cp = m_data["coupons"][code];
            if (cp == null) return new[] { "fake" };
            if (DateTime.ParseExact((string)cp["until"], "yyyy-MM-dd", CultureInfo.InvariantCulture).AddDays(1) <= DateTime.Now) return new[] { "dateover" };
            if (acc.Coupons.Contains(code) || ((bool)cp["single"] && m_usedCoupons.Contains(code))) return new[] { "used" };
            string same = acc.Coupons.FirstOrDefault(u => (string)m_data["coupons"][u]["kind"] == (string)cp["kind"]);
            if (same != null)
                return (string)cp["kind"] == "pre" ? new[] { "already_pre", (string)m_data["coupons"][same]["name"] } : new[] { "already_etc" };
            acc.Coupons.Add(code);
            m_usedCoupons.Add(code);
            // 보상은 메일함으로
            acc.Values["new_mail"] = (Int(acc, "new_mail") + 1).ToString();
            return new[] { "success" };
        }
    }
}
