/*
 * In-memory copy of a ReadedLogRow: an ID and an optional insert time.
 */
namespace ArchiverS.Model.DataBase.LogModel;
public class ReadedLogModel {
	public string? ID { get; set; } = null;
	public DateTime? InsertDate { get; set; } = null;
}
