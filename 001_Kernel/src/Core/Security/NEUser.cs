/*
 * Converts a security-layer user into a plain transfer object. CUsuarioEx extends CUsuario to
 * expose its operation keys and module ids as lists. NEUser.FillData copies those lists and the
 * profile fields across, and it calls CUsuarioEx.FillData itself first, so the lists are current
 * when copied.
 */
namespace Kernel.Core.Security;

record Module(int Id, string Nombre);

class CUsuarioEx : CUsuario
{
	public List<int> Operations { get; protected set; }

	public List<int> Modules { get; protected set; }

	/// <summary>
	/// Rebuilds both lists on each call, from the keys of the base class's operaciones dictionary
	/// and the ids in modulos. Before the first call both lists are null.
	/// </summary>
	public void FillData()
	{
		Operations = [.. operaciones.Keys];
		Modules = [.. modulos.Select(x => x.id)];
	}
}

public class NEUser
{
	public List<int> Operations { get; protected set; }

	public List<int> Modules { get; protected set; }

	public string Nombres { get; set; }

	public string Documento { get; set; }

	public int Unidad { get; set; }

	public string EMail { get; set; }

	public string Movil { get; set; }

	public bool Autenticado { get; set; }

	public int TipoUsuario { get; set; }

	public DateTime LoginTime { get; set; }

	public DateTime LastRequestTime { get; set; }

	public int RequestCount { get; set; }

	public string IP { get; set; }

	public string Login { get; set; }

	public int Id { get; set; }

	public bool TienePermisos { get; set; }

	internal void FillData(CUsuarioEx usuario)
	{
		usuario.FillData();
		Operations = usuario.Operations;
		Modules = usuario.Modules;

		Nombres = usuario.nombres;
		Documento = usuario.documento;
		Unidad = usuario.unidad;
		EMail = usuario.email;
		Movil = usuario.movil;
		Autenticado = usuario.autenticado;
		TipoUsuario = usuario.tipoUsuario;
		LoginTime = usuario.loginTime;
		LastRequestTime = usuario.lastRequestTime;
		RequestCount = usuario.requestCount;
		IP = usuario.ip;
		Login = usuario.login;
		Id = usuario.id;
		TienePermisos = usuario.tienePermisos;
	}
}
