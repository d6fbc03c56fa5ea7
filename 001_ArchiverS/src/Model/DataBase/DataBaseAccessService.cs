/*
 * Static helpers that read, write and prune the two log tables. Each call opens its own
 * DataBaseAccess context and disposes it at the end. Models are copied field by field to and from
 * the row types, and any table that comes back null is skipped.
 */
using ArchiverS.Model.DataBase.LogModel;
using ArchiverS.Model.DataBase.Row;
using Microsoft.EntityFrameworkCore;

namespace ArchiverS.Model.DataBase;
internal class DataBaseAccessService {
	public static async Task RemoveLogs() {
		using DataBaseAccess con = new DataBaseAccess();
		if (con.LogMain is { } logs) {
			// Rows stamped three days ago or earlier are removed, so a row written exactly 72
			// hours before is removed too.
			List<LogMainRow> logList = logs.Where(l => l.WriteDate <= DateTime.Now.AddDays(-3)).ToList();
			logs.RemoveRange(logList);
		}
		if (con.ReadedLog is { } readed) {
			List<ReadedLogRow> logList = readed.Where(l => l.InsertDate <= DateTime.Now.AddDays(-3)).ToList();
			readed.RemoveRange(logList);
		}
		await con.SaveChangesAsync();
	}
	public static async Task<List<LogMainModel>> GetLogs() {
		List<LogMainModel> rets = [];
		// The query and the copying run on a pool thread, and rows come back oldest first.
		await Task.Run(() => {
			using DataBaseAccess con = new DataBaseAccess();
			if (con.LogMain is { } logs) {
				List<LogMainRow> logMainList = logs.OrderBy(x => x.WriteDate).ToList();

				foreach (LogMainRow logMainRow in logMainList) {
					LogMainModel model = new LogMainModel {
						ID = logMainRow.ID,
						Code = logMainRow.Code,
						Info1 = logMainRow.Info1,
						Info2 = logMainRow.Info2,
						Info3 = logMainRow.Info3,
						Info4 = logMainRow.Info4,
						Info5 = logMainRow.Info5,
						WriteDate = logMainRow.WriteDate
					};

					rets.Add(model);
				}
			}
		});
		return rets;
	}
	public static async Task<List<ReadedLogModel>> GetReadedLogs() {
		List<ReadedLogModel> rets = [];
		await Task.Run(() => {
			using DataBaseAccess con = new DataBaseAccess();
			if (con.ReadedLog is { } readed) {
				List<ReadedLogRow> readedList = readed.OrderBy(x => x.InsertDate).ToList();
				foreach (ReadedLogRow readedRow in readedList) {
					ReadedLogModel model = new ReadedLogModel {
						ID = readedRow.ID,
						InsertDate = readedRow.InsertDate
					};
					rets.Add(model);
				}
			}
		});
		return rets;
	}

	/// <summary>
	/// Stamps a fresh GUID and the current time, while Info4 and Info5 stay null.
	/// </summary>
	public static async Task WriteLog(int code, string info1, string info2, string info3) {
		using DataBaseAccess con = new DataBaseAccess();
		if (con.LogMain is { } logs) {
			LogMainRow row = new LogMainRow {
				ID = Guid.NewGuid().ToString(),
				Code = code,
				Info1 = info1,
				Info2 = info2,
				Info3 = info3,
				WriteDate = DateTime.Now
			};
			await logs.AddAsync(row);
		}
		await con.SaveChangesAsync();
	}
	public static async Task WriteLog(IList<LogMainModel> logs) {
		using DataBaseAccess con = new DataBaseAccess();
		if (con.LogMain is { } set) {
			List<LogMainRow> rows = [];
			// The caller's list is locked only while it is copied, so writers locking the same
			// list cannot change it mid-loop; the database calls run after the lock is released.
			lock (logs) {
				foreach (LogMainModel model in logs) {
					LogMainRow row = new LogMainRow {
						ID = model.ID,
						Code = model.Code,
						Info1 = model.Info1,
						Info2 = model.Info2,
						Info3 = model.Info3,
						Info4 = model.Info4,
						Info5 = model.Info5,
						WriteDate = model.WriteDate
					};
					rows.Add(row);
				}
			}
			// IDs come from the models, so a duplicate key makes the add or the save throw.
			await set.AddRangeAsync(rows);
		}
		await con.SaveChangesAsync();
	}
	public static async Task WriteReadedLog(IList<ReadedLogModel> readeds) {
		using DataBaseAccess con = new DataBaseAccess();
		if (con.ReadedLog is { } set) {
			List<ReadedLogRow> rows = [];
			lock (readeds) {
				foreach (ReadedLogModel model in readeds) {
					ReadedLogRow row = new ReadedLogRow {
						ID = model.ID,
						InsertDate = model.InsertDate
					};
					rows.Add(row);
				}
			}
			// All rows are saved in one SaveChangesAsync call.
			await set.AddRangeAsync(rows);
		}
		await con.SaveChangesAsync();
	}
}
