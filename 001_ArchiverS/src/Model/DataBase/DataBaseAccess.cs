using ArchiverS.Model.DataBase.Row;
using ArchiverS.Util;
using Microsoft.EntityFrameworkCore;

namespace ArchiverS.Model.DataBase;
/// <summary>
/// The log database, the SQLite file at DataBaseUtil.GetFilePath().
/// </summary>
internal class DataBaseAccess : DbContext {
	public DbSet<LogMainRow>? LogMain { get; set; }
	public DbSet<ReadedLogRow>? ReadedLog { get; set; }

	protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) {
		optionsBuilder.UseSqlite($"Data Source={DataBaseUtil.GetFilePath()}");
	}
}
