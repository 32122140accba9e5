// Stand-in for the spreadsheet web service that the GoogleSheetsForUnity client (Drive) talks to:
// serves Drive's form posts on http://127.0.0.1:PORT/ and keeps the spreadsheet in a JSON file,
// {"Sheet": {"columns": ["key", "value"], "rows": [{"key": "volume", "value": "0.5"}]}}.
// A row is named by the value of its sheet's first column.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SheetsService
{
    public class SheetsServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string spreadsheetFile;
        private readonly string spreadsheetId;
        private readonly string password;

        public SheetsServer(int port, string spreadsheetFile, string spreadsheetId, string password)
        {
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            this.spreadsheetFile = spreadsheetFile;
            this.spreadsheetId = spreadsheetId;
            this.password = password;
        }

        public static void Main(string[] args)
        {
            new SheetsServer(int.Parse(args[0]), args[1], args[2], args[3]).Start();
            Console.WriteLine($"Serving {args[1]} on http://127.0.0.1:{args[0]}/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // Stopped.
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var form = body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
                    .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p.Length > 1 ? p[1] : ""));
                JObject reply;
                try
                {
                    reply = Answer(form);
                }
                catch (Exception e)
                {
                    // A request it cannot carry out, such as a create with empty json, gets an error.
                    reply = new JObject { ["result"] = "ERROR", ["msg"] = e.Message };
                }
                byte[] answer = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        private JObject Answer(System.Collections.Generic.Dictionary<string, string> form)
        {
            form.TryGetValue("action", out string action);
            form.TryGetValue("sheet", out string sheet);
            form.TryGetValue("column", out string column);
            form.TryGetValue("row", out string row);
            var answer = new JObject { ["query"] = action, ["objType"] = sheet, ["column"] = column, ["row"] = row };

            JObject Reply(string result, string msg, string payload = "")
            {
                answer["result"] = result;
                answer["msg"] = msg;
                answer["payload"] = payload;
                return answer;
            }

            form.TryGetValue("ssid", out string ssid);
            form.TryGetValue("pass", out string pass);
            if (ssid != spreadsheetId || pass != password)
            {
                return Reply("ERROR", "Wrong spreadsheet id or password.");
            }
            var spreadsheet = JObject.Parse(File.ReadAllText(spreadsheetFile));
            if (action == "getAllTables")
            {
                var tables = new JObject(spreadsheet.Properties().Select(p => new JProperty(p.Name, p.Value["rows"])));
                return Reply("OK", "All tables read.", tables.ToString(Formatting.None));
            }
            if (sheet == null || !(spreadsheet[sheet] is JObject table))
            {
                return Reply("ERROR", $"No sheet named {sheet}.");
            }
            var columns = (JArray)table["columns"];
            var rows = (JArray)table["rows"];
            switch (action)
            {
                case "getTable":
                    return Reply("OK", $"Table {sheet} read.", rows.ToString(Formatting.None));
                case "getCellValue":
                    var cell = rows.FirstOrDefault(r => (string)r[(string)columns[0]] == row)?[column];
                    return cell == null
                        ? Reply("ERROR", $"No cell {column} in row {row} of {sheet}.")
                        : Reply("OK", $"Cell {column} of {row} read.", (string)cell);
                case "createObject":
                case "createObjects":
                    var created = JToken.Parse(form["jsonData"]);
                    foreach (JObject newRow in created is JArray ? created : new JArray(created))
                    {
                        rows.Add(newRow);
                        // A cell naming a column the sheet lacks adds that column.
                        foreach (var p in newRow.Properties().Where(p => !columns.Any(c => (string)c == p.Name)))
                        {
                            columns.Add(p.Name);
                        }
                    }
                    File.WriteAllText(spreadsheetFile, spreadsheet.ToString());
                    return Reply("OK", $"Created in {sheet}.", created.ToString(Formatting.None));
            }
            return Reply("ERROR", $"Unknown action {action}.");
        }
    }
}
