/*
 * Turns stored log records into display entries and writes new ones, all through
 * DataBaseAccessService. One shared instance holds a table from numeric code to level and message
 * id, plus an in-memory buffer. GetLogs converts stored rows through that table.
 * GetLogWithoutReadedLog and AddReadedDb compare log IDs against the read-log store. Entries can
 * be written at once through the static WriteLog overloads, or collected with AddBuffer and
 * written together by CommitBuffer, which must follow the AddBuffer calls.
 */
using ArchiverS.Model;
using ArchiverS.Model.DataBase;
using ArchiverS.Model.DataBase.LogModel;
using RalneNex.Util;

namespace ArchiverS.Util
{
    public class LogUtil
    {
        /// <summary>
        /// Created on the first GetInstance call; later calls return the same object, so every
        /// caller shares one buffer.
        /// </summary>
        private static LogUtil _instance;

        /// <summary>
        /// Keyed by code; each key matches the entry's own Code, and GetLogs looks stored codes up
        /// here.
        /// </summary>
        private Dictionary<int, LogOutputConvModel> LogOutputInfos{ get; set; }
        /// <summary>
        /// Holds entries from AddBuffer until CommitBuffer writes and empties it.
        /// </summary>
        private IList<LogMainModel> LogBuffers { get; set; }

        public static LogUtil GetInstance()
        {
            _instance ??= new LogUtil();
            return _instance;
        }

        private LogUtil()
        {
            // Only the codes listed here can be shown by GetLogs; a new code needs an entry here.
            this.LogOutputInfos = new Dictionary<int, Model.LogOutputConvModel>()
            {
                { 1000, new() { Code = 1000, Level = LogOutputConvModel.MessageLevel.Info, MessageId = AppResource.LogExtractOk } },
                { 1010, new() { Code = 1010, Level = LogOutputConvModel.MessageLevel.Error, MessageId = AppResource.LogExtractNg } },
                { 1020, new() { Code = 1020, Level = LogOutputConvModel.MessageLevel.Error, MessageId = AppResource.LogExtractTimeOut } },
                { 1030, new() { Code = 1030, Level = LogOutputConvModel.MessageLevel.Error, MessageId = AppResource.LogExtractNotFound } },
                { 2000, new() { Code = 2000, Level = LogOutputConvModel.MessageLevel.Info, MessageId = AppResource.LogArchiveAdd } },
                { 2010, new() { Code = 2010, Level = LogOutputConvModel.MessageLevel.Error, MessageId = AppResource.LogArchiveEmpty } },
                { 2020, new() { Code = 2020, Level = LogOutputConvModel.MessageLevel.Error, MessageId = AppResource.LogArchiveNotFound } },
                { 2030, new() { Code = 2030, Level = LogOutputConvModel.MessageLevel.Info, MessageId = AppResource.LogArchiveOk } },
                { 2040, new() { Code = 2040, Level = LogOutputConvModel.MessageLevel.Error, MessageId = AppResource.LogArchiveNg } },
                { 3000, new() { Code = 3000, Level = LogOutputConvModel.MessageLevel.Info, MessageId = AppResource.LogCopyOk } },
                { 3010, new() { Code = 3010, Level = LogOutputConvModel.MessageLevel.Warn, MessageId = AppResource.LogCopyNg } },
                { 4000, new() { Code = 4000, Level = LogOutputConvModel.MessageLevel.Info, MessageId = AppResource.LogRemoveOk } },
                { 4010, new() { Code = 4010, Level = LogOutputConvModel.MessageLevel.Warn, MessageId = AppResource.LogRemoveNg } },
                { 4020, new() { Code = 4020, Level = LogOutputConvModel.MessageLevel.Info, MessageId = AppResource.LogFolderRemoveOk } },
                { 4030, new() { Code = 4030, Level = LogOutputConvModel.MessageLevel.Warn, MessageId = AppResource.LogFolderRemoveNg } },
                { 5000, new() { Code = 5000, Level = LogOutputConvModel.MessageLevel.Warn, MessageId = AppResource.LogFolderGetSizeNg } },
                { 9999, new() { Code = 9999, Level = LogOutputConvModel.MessageLevel.Error, MessageId = AppResource.LogError } },
            };
            this.LogBuffers = new List<LogMainModel>();
        }

        /// <summary>
        /// DBからログを取得します
        /// </summary>
        /// <returns>変換したログ</returns>
        public async Task<List<LogOutputModel>> GetLogs()
        {
            List<LogMainModel> logs = await DataBaseAccessService.GetLogs();
            List<LogOutputModel> rets = new();
            // The conversion loop runs on a pool thread; rets is returned only after that loop has
            // finished.
            await Task.Run(() =>
            {
                foreach(var log in logs)
                {
                    // Rows whose code has no table entry are skipped, so a stored code such as
                    // 1234 yields no output entry.
                    if(this.LogOutputInfos.TryGetValue(log.Code, out var outputInfo))
                    {
                        // All five stored info values are passed in order, whichever overload
                        // wrote them; unused ones are null.
                        var message = XmlMessageUtil.GetMessageAsAid(outputInfo.MessageId
                                                        , new string[] { log.Info1, log.Info2, log.Info3, log.Info4, log.Info5 });
                        var ret = new LogOutputModel()
                        {
                            Level = outputInfo.Level,
                            WriteDate = log.WriteDate,
                            Message = message,
                            ID = log.ID
                        };
                        rets.Add(ret);
                    }
                }
            });
            return rets;
        }


        /// <summary>
        /// DBから読込済みでない、ログを取得します
        /// </summary>
        /// <returns>変換したログ</returns>
        public async Task<List<LogOutputModel>> GetLogWithoutReadedLog()
        {
            List<LogOutputModel> rets = new();

            // This reads the full converted list first, so rows with unknown codes are already
            // gone before filtering.
            var logs = await this.GetLogs();
            var readedLogs = await DataBaseAccessService.GetReadedLogs();
            foreach (LogOutputModel log in logs)
            {
                // Keeps a log when no read record has an equal ID; a log with a null ID can never
                // match, so it is always kept.
                if (readedLogs.Where(f => f.ID != null && log.ID != null && f.ID.Equals(log.ID)).Count() == 0)
                {
                    rets.Add(log);
                }
            }
            return rets;
        }

        /// <summary>
        /// DBにログを書き込みます
        /// </summary>
        /// <param name="code">コード</param>
        /// <param name="info1">情報</param>
        public static async Task WriteLog(int code, string? info1)
        {
            // Info2 and Info3 are passed as null.
            await DataBaseAccessService.WriteLog(code, info1, null, null);
        }

        /// <summary>
        /// DBにログを書き込みます
        /// </summary>
        /// <param name="code">コード</param>
        /// <param name="info1">情報</param>
        /// <param name="info2">情報</param>
        public static async Task WriteLog(int code, string? info1, string? info2)
        {
            // Info3 is passed as null.
            await DataBaseAccessService.WriteLog(code, info1, info2, null);
        }

        /// <summary>
        /// DBにログを書き込みます
        /// </summary>
        /// <param name="code">コード</param>
        /// <param name="info1">情報</param>
        /// <param name="info2">情報</param>
        /// <param name="info3">情報</param>
        public static async Task WriteLog(int code, string? info1, string? info2, string? info3)
        {
            await DataBaseAccessService.WriteLog(code, info1, info2, info3);
        }

        /// <summary>
        /// Delegates to the four-argument form with null for the missing values.
        /// </summary>
        public void AddBuffer(int code, string? info1) 
        {
            this.AddBuffer(code, info1, null,null);
        }
        public void AddBuffer(int code, string? info1, string? info2) 
        { 
            this.AddBuffer(code, info1, info2,null);
        }
        public void AddBuffer(int code, string? info1, string? info2, string? info3)
        {
            // Each entry gets a fresh GUID string as ID and the local time at the moment it is
            // buffered, not when it is committed.
            var mainModel = new LogMainModel()
            {
                ID = Guid.NewGuid().ToString(),
                Code = code,
                Info1 = info1,
                Info2 = info2,
                Info3 = info3,
                Info4 = null,
                Info5 = null,
                WriteDate = DateTime.Now
            };
            this.LogBuffers.Add(mainModel);
        }

        public async Task CommitBuffer()
        {
            // Clear runs only after the write completes; if the write throws, the buffered entries
            // stay and a later commit writes them again.
            await DataBaseAccessService.WriteLog(this.LogBuffers);
            this.LogBuffers.Clear();
        }

        /// <summary>
        /// 既読をDBに格納します
        /// </summary>
        /// <param name="models">格納する既読リスト</param>
        public static async Task AddReadedDb(List<LogOutputModel> models)
        {
            // One timestamp is taken before the loop, so every record added in this call shares
            // the same InsertDate.
            var insertDate = DateTime.Now;
            var readeds = new List<ReadedLogModel>();
            // The existing read records are loaded first so that IDs already stored are not
            // inserted twice.
            var db = await DataBaseAccessService.GetReadedLogs();
            // A null list writes nothing; an empty list still calls WriteReadedLog with an empty
            // list.
            if (models != null)
            {
                foreach (LogOutputModel log in models)
                {
                    // Same ID match as GetLogWithoutReadedLog: a model with a null ID is never
                    // found in db, so it is always added with a null ID.
                    if (db.Where(f => f.ID != null && log.ID != null && f.ID.Equals(log.ID)).Count() == 0)
                    {
                        var item = new ReadedLogModel()
                        {
                            ID = log.ID,
                            InsertDate = insertDate
                        };
                        readeds.Add(item);
                    }
                }
                await DataBaseAccessService.WriteReadedLog(readeds);
            }
        }
    }
}
