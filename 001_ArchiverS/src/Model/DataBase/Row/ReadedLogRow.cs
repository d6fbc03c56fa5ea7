/*
 * Stored row keyed by ID; InsertDate sets read order and the three-day cleanup.
 */
using System.ComponentModel.DataAnnotations;

namespace ArchiverS.Model.DataBase.Row;
public class ReadedLogRow {
	[Key]
	public string? ID { get; set; } = null;
	public DateTime? InsertDate { get; set; } = null;
}
