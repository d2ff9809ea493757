// Stand-in for the maker's sign-in library NE.Seguridad (not served): a sign-in service is not
// rebuilt here, so every user is unknown and every sign-in is refused.
using Microsoft.Data.SqlClient;

namespace NE.Seguridad.Servicios.Security;

public class CModulo
{
    public int id;
    public string nombre;
}

public class CUsuario
{
    public Dictionary<int, string> operaciones = [];
    public List<CModulo> modulos = [];
    public string nombres;
    public string documento;
    public int unidad;
    public string email;
    public string movil;
    public bool autenticado;
    public int tipoUsuario;
    public DateTime loginTime;
    public DateTime lastRequestTime;
    public int requestCount;
    public string ip;
    public string login;
    public int id;
    public bool tienePermisos;

    /// <summary>
    /// 1 es un usuario válido; aquí ningún usuario lo es.
    /// </summary>
    public int validarUsuario(string usuario) => 0;

    public bool autenticar(string usuario, string clave, bool registrarIngreso) => false;
}

public class connectionProvider(Func<SqlConnection> conexion)
{
    public Func<SqlConnection> Conexion { get; } = conexion;
}

public static class CConexion
{
    public static connectionProvider Proveedor { get; private set; }

    public static void asignarProveedor(connectionProvider proveedor) => Proveedor = proveedor;
}
