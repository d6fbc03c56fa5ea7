/*
 * In-memory copy of a log entry that matches LogMainRow field for field; DataBaseAccessService
 * copies values between the two.
 */
namespace ArchiverS.Model.DataBase.LogModel;
public class LogMainModel {
	public string? ID { get; set; } = null;
	public int Code { get; set; } = default;
	public string? Info1 { get; set; } = null;
	public string? Info2 { get; set; } = null;
	public string? Info3 { get; set; } = null;
	public string? Info4 { get; set; } = null;
	public string? Info5 { get; set; } = null;
	public DateTime WriteDate { get; set; } = default;
}
