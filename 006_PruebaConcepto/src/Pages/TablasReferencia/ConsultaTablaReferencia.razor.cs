/*
 * Shows and edits the rows of a configured reference table in a Blazor page built from DevExpress
 * components. Choosing a data source loads its table configurations through Entity Framework,
 * choosing a table clears the grid, and the Consultar button builds a select from the table's
 * column configuration and turns each result row into an ExpandoObject for the grid. The view,
 * edit, add and delete actions open popups that share the chosen row through Registro, with a
 * snapshot in RegistroAux used to undo edits. Accepting runs an insert or update, and confirming
 * runs a delete, each through CSql with the DefaultConnection connection string, and each is
 * followed by a fresh query. The render tree is written by hand in BuildRenderTree, so any change
 * to these properties shows on the next render.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using NE.CLib.Data;
using PruebaConcepto.Components;
using PruebaConcepto.Models;
using PruebaConcepto.Shared;
using System.Data;
using System.Data.SqlClient;
using System.Linq.Expressions;
using TablasReferencia.Data;
using TablasReferencia.Models.POCO;

namespace PruebaConcepto.Pages.TablasReferencia
{
    /// <summary>
    /// Served at /ConsultaTablaReferencia. Much of the state sits in properties whose setters do
    /// work, so assigning Fuente or Tabla from code has the same effect as picking them in the
    /// combo boxes.
    /// </summary>
    [Route("/ConsultaTablaReferencia")]
    public class ConsultaTablaReferencia : ComponentBase
    {


        #region Propieades
        private FuenteDatos _fuente;
        private List<FuenteDatos> ListaFuente { get; set; }
        /// <summary>
        /// Setting a source replaces ListaTabla with that source's table configurations, loaded
        /// eagerly with their ConfiguracionColumna and each column's TipoColumna, which
        /// ConsultaTabla, the form and the insert and update need without further queries.
        /// </summary>
        private FuenteDatos Fuente
        {
            get { return _fuente; }
            set
            {
                _fuente = value;
                ListaTabla = DataContext.ConfiguracionBD.Where(x => x.FuenteDatosId == _fuente.FuenteDatosId).Include(x => x.ConfiguracionColumna).ThenInclude(y => y.TipoColumna).ToList();
                // The first configuration becomes the chosen table, or null when the source has
                // none. This assignment runs Tabla's setter as well.
                Tabla = ListaTabla.FirstOrDefault();
                StateHasChanged();
            }
        }

        private List<ConfiguracionBD> ListaTabla { get; set; }
        private ConfiguracionBD _tabla;
        /// <summary>
        /// Choosing a table empties DataSource and refreshes the grid if it has rendered. Resultado
        /// is kept, so the grid stays on screen with the previous result's columns and no rows
        /// until Consultar runs again.
        /// </summary>
        private ConfiguracionBD Tabla
        {
            get { return _tabla; }
            set
            {
                _tabla = value;
                DataSource = new List<dynamic>();
                Grid?.Refresh();
            }
        }

        /// <summary>
        /// Rows of the last query, one ExpandoObject per row. While a popup is open, Registro
        /// points at one of these same objects, so in-place edits show in the grid.
        /// </summary>
        private List<dynamic> DataSource { get; set; }
        /// <summary>
        /// Raw DataTable of the last query. Its column types choose the grid columns, and its first
        /// column is the grid's key field. It stays null until the first query, which keeps the
        /// grid hidden.
        /// </summary>
        private DataTable Resultado { get; set; }
        private List<string> _listColumnas;

        [Inject]
        private TablasReferenciaDbContext DataContext { get; set; }
        [CascadingParameter]
        protected ErrorHandler ErrorHandler { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        public bool IsBussy { get; private set; }
        private List<ConfiguracionColumna> ListaColumna { get; set; }

        /// <summary>
        /// Registro actual seleccionado
        /// </summary>
        private IDictionary<string, object> Registro { get; set; }
        /// <summary>
        /// Copia del registro seleccionado
        /// </summary>
        private Dictionary<string, object> RegistroAux { get; set; }
        /// <summary>
        /// Maps a TipoColumna id to the DbType used for insert, update and delete parameters. An id
        /// outside its four entries makes the lookup throw KeyNotFoundException.
        /// </summary>
        private Dictionary<int, DbType> ListaTipo { get; set; }
        /// <summary>
        /// Set by the component reference capture in BuildRenderTree, and null until the grid has
        /// rendered once.
        /// </summary>
        protected DxDataGrid<dynamic> Grid { get; set; }
        /// <summary>
        /// Rebuilt by each query with one entry per configured column. Adicionar reads it as the
        /// template for a new row, so adding needs a query on the current table first.
        /// </summary>
        protected Dictionary<string, object> RegistroDefault { get; set; }
        /// <summary>
        /// Row handed to the popups; AsignarValoresPopUp() reads it back into Registro.
        /// </summary>
        object _selecion;
        private List<DxTextBox> text;

        #endregion

        protected override void OnInitialized()
        {
            // Sources are listed by name for the first combo box. ListaTabla stays null until a
            // source is chosen.
            ListaFuente = DataContext.FuenteDatos.OrderBy(x => x.Nombre).ToList();
            // Flotante parameters are sent as DbType.Decimal, while ConsultaTabla treats float
            // columns as Double and the values held in Registro are doubles.
            ListaTipo = new Dictionary<int, DbType>()
            {
                {(int)PruebaConcepto.Models.TipoColumna.Texto,DbType.String },
                {(int)PruebaConcepto.Models.TipoColumna.Entero,DbType.Int32 },
                {(int)PruebaConcepto.Models.TipoColumna.Fecha,DbType.DateTime },
                {(int)PruebaConcepto.Models.TipoColumna.Flotante,DbType.Decimal },
            };
            base.OnInitialized();
        }

        /// <summary>
        /// Realizar consulta del componente
        /// </summary>
        /// <param name="args">Argumentos del raton</param>
        private void Consulta(MouseEventArgs args)
        {
            ConsultaTabla();
        }

        /// <summary>
        /// Builds one select over the chosen table, runs it, and rebuilds RegistroDefault,
        /// Resultado and DataSource. With no table chosen it returns and changes nothing. Columns
        /// are read in Posicion order, so both the grid's column order and the form's field order
        /// follow Posicion.
        /// </summary>
        private void ConsultaTabla()
        {
            if (Tabla == null)
                return;

            IsBussy = true;
            ConfiguracionBD tabla = Tabla;
            string comando = "";
            string joins = "";
            string where = "";
            string separador = "";
            var listaColumna = tabla.ConfiguracionColumna.OrderBy(a => a.Posicion);
            _listColumnas = new List<string>();
            RegistroDefault = new Dictionary<string, object>();
            foreach (var columna in listaColumna)
            {
                DbType tipo = DbType.String;
                object? valorDefecto = null;
                // TipoSql is compared in lower case, so 'INT' and 'int' match alike. Example:
                // 'DateTime' gives DbType.DateTime with the current time as default. A type not
                // listed, such as 'varchar(50)', keeps DbType.String and a null default.
                switch (columna.TipoColumna.TipoSql.ToLower())
                {
                    case "int":
                        tipo = DbType.Int32;
                        valorDefecto = 0;
                        break;
                    case "float":
                        tipo = DbType.Double;
                        valorDefecto = 0d;
                        break;
                    case "varchar(max)":
                        tipo = DbType.String;
                        valorDefecto = string.Empty;
                        break;
                    case "datetime":
                        tipo = DbType.DateTime;
                        valorDefecto = DateTime.Now;
                        break;
                    default:
                        break;
                }
                // Every configured column gets a default under its display name Nombre, the key the
                // form and the insert read, even when it is left out of the select; a type not
                // listed gets null. Nombre must be unique within the table or Add throws.
                RegistroDefault.Add(columna.Nombre, valorDefecto);
                // Whether a column reaches the select depends on TipoEstructura and CatalogoId.
                // With TipoEstructura true, only columns without a CatalogoId are selected. With
                // TipoEstructura false or null, the column is selected whatever its CatalogoId. A
                // TipoEstructura-true column with a CatalogoId is left out of the select and the
                // grid but keeps its default entry.
                if (!columna.CatalogoId.HasValue && columna.TipoEstructura == true)
                {
                    switch (tipo)
                    {
                        case DbType.DateTime:
                            // Dates in this branch come back as text through SQL Server's CONVERT
                            // style 103 (dd/mm/yyyy). Their DataTable column is therefore a string
                            // column, and the grid gives them a plain text column rather than the
                            // date column.
                            comando += separador + "convert(varchar,[" + columna.NombreCampoBD + "],103) as [" + columna.Nombre + "]";
                            break;
                        default:
                            comando += separador + "[" + columna.NombreCampoBD + "] as [" + columna.Nombre + "]";
                            break;
                    }
                    _listColumnas.Add(columna.Nombre);
                    separador = ",";
                }
                else if (columna.TipoEstructura != true)
                {
                    // Here the field is selected as stored, so a datetime column keeps its
                    // DateTime type in the DataTable and gets the grid's date column.
                    comando += separador + "[" + columna.NombreCampoBD + "] as [" + columna.Nombre + "]";
                    _listColumnas.Add(columna.Nombre);
                    separador = ",";
                }
            }

            // The key is selected first, under its own name, and the separator left by the loop
            // joins it to the column list. With no selected columns the separator is still empty
            // and only the key is read. Example: key Id, an int field cod named Codigo and a
            // structure datetime field fec named Fecha give: select Id,[cod] as
            // [Codigo],convert(varchar,[fec],103) as [Fecha] from referencia2.T as conf. The grid
            // relies on the key coming first.
            comando = "select " + tabla.LlaveTabla + separador + comando + " from referencia2." + tabla.NombreTabla + " as conf " + joins + (where != string.Empty ? " where " + where : "");

            var cmd = new SqlCommand(comando,
                new SqlConnection(Configuration.GetConnectionString("DefaultConnection")));
            Resultado = CSql.Select(cmd);
            List<dynamic> resul = new List<dynamic>();
            foreach (DataRow item in Resultado.Rows)
            {
                // Each row becomes an ExpandoObject keyed by the result column names, which are
                // the aliases Nombre plus the key name. The grid, the edit form and the update all
                // look values up by these names. A NULL value becomes null, not DBNull, so the
                // editors start it empty, as zero or as today.
                IDictionary<string, object> expandoObject = new System.Dynamic.ExpandoObject();
                foreach (DataColumn columna in Resultado.Columns)
                {
                    expandoObject.Add(columna.ToString(), item.IsNull(columna) ? null : item[columna]);
                }
                resul.Add(expandoObject);
            }
            // Replacing DataSource drops any row objects that were edited in place. After a save
            // or a delete, the grid shows what the database holds.
            DataSource = resul;
            IsBussy = false;
        }

        private void CargarRegistro()
        {
            var listaColumna = Tabla.ConfiguracionColumna.OrderBy(a => a.Posicion);
            foreach (var columna in listaColumna)
            {
                switch (columna.TipoColumna.TipoSql.ToLower())
                {
                    case "int":
                        break;
                    case "float":
                        break;
                    case "varchar(max)":
                        break;
                    case "datetime":
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Realizar la confirmación de la eliminación del registro
        /// </summary>
        /// <param name="parametro">Registro a eliminar</param>
        private void Eliminar(IDictionary<string, object> parametro)
        {
            // The row goes into both _selecion and Registro, since ConfirmarEliminar reads the key
            // from Registro. Nothing is deleted until the user answers Si.
            _selecion = parametro;
            Registro = _selecion as IDictionary<string, object>;
            PopupEliminarVisible = true;
        }

        /// <summary>
        /// Confirmación de eliminación
        /// </summary>
        private void ConfirmarEliminar()
        {
            var cmd = new SqlCommand();
            var conex = new SqlConnection(Configuration.GetConnectionString("DefaultConnection"));
            // The delete matches on LlaveTabla, the same name the select gave the first result
            // column, so Registro holds the key value under that name.
            string consulta = "DELETE FROM  referencia2." + Tabla.NombreTabla + " WHERE " + Tabla.LlaveTabla
                + " = @id";
            // The key is always sent as DbType.String (the Texto entry of ListaTipo), whatever the key
            // column's real type.
            cmd.Parameters.Add(new SqlParameter { DbType = ListaTipo[(int)PruebaConcepto.Models.TipoColumna.Texto], Value = Registro[Tabla.LlaveTabla], ParameterName = "@id" });
            cmd.CommandText = consulta;
            cmd.Connection = conex;
            CSql.Execute(cmd);
            // The confirmation closes before the reload, and the reload drops the removed row from
            // the grid.
            PopupEliminarVisible = false;
            ConsultaTabla();
        }
        /// <summary>
        /// Realizar la cancelación de la eliminación 
        /// </summary>
        private void CancelarEliminar()
        {
            PopupEliminarVisible = false;
        }

        /// <summary>
        /// Opens the form for the row in read-only mode. Being neither new nor editable makes
        /// soloLectura true and hides Aceptar.
        /// </summary>
        private void Ver(IDictionary<string, object> parametro)
        {
            AsignarValoresPopUp(parametro, false, false);
        }
        /// <summary>
        /// Opens the same form with editable fields. Edits write into the grid's row object until
        /// Aceptar saves them or Cerrar restores the snapshot.
        /// </summary>
        private void Editar(IDictionary<string, object> parametro)
        {
            AsignarValoresPopUp(parametro, false, true);
        }
        /// <summary>
        /// Builds a new row with one key per configured column. Only DateTime defaults survive
        /// GetDefaultValue, as the current time. Int, float and text defaults become null, so the
        /// form shows 0, 0.0 or an empty box, and a field left untouched is inserted as NULL.
        /// Nothing happens while RegistroDefault is null or empty.
        /// </summary>
        private void Adicionar()
        {
            if (RegistroDefault?.Count > 0)
            {
                Dictionary<string, object> actual = new Dictionary<string, object>();
                foreach (var item in RegistroDefault)
                {
                    object def = GetDefaultValue(item.Value);
                    // If a key repeats, the later value wins. RegistroDefault keys are already
                    // unique, so each key is added once.
                    if (!actual.TryAdd(item.Key, def))
                    {
                        actual[item.Key] = def;
                    }
                }
                AsignarValoresPopUp(actual, true, true);
            }
        }

        /// <summary>
        /// Picks a new row's value by the stored default's type alone. A DateTime yields the
        /// current time at the moment of the call; anything else, null included, yields null.
        /// Example: 0 gives null, and an earlier timestamp gives now.
        /// </summary>
        private static object GetDefaultValue(object source)
        {
            var stype = source?.GetType();
            if (stype == typeof(DateTime))
            {
                return DateTime.Now;
            }
            return null;
        }

        /// <summary>
        /// Records the row and the three flags, closes the delete popup, then opens the form.
        /// soloLectura is true only for Ver, nuevo chooses INSERT over UPDATE in ActualizarValor,
        /// and habilitar shows or hides Aceptar.
        /// </summary>
        private void AsignarValoresPopUp(IDictionary<string, object> parametro, bool esNuevo, bool esEditable)
        {
            this._selecion = parametro;
            this.soloLectura = esNuevo == false && esEditable == false ? true : false;
            this.nuevo = esNuevo;
            this.habilitar = esEditable;
            this.PopupEliminarVisible = false;
            AsignarValoresPopUp();
        }

        /// <summary>
        /// Abre la edición del registro al hacer doble clic en la fila.
        /// </summary>
        protected void OnRowClick(DataGridRowClickEventArgs<dynamic> args)
        {

            // MouseEventArgs.Detail counts clicks in quick succession, so 2 means a double click.
            // A single click, and the third click of a triple click, do nothing here.
            if (2 == args.MouseEventArgs.Detail)
            {

                Editar(args.DataItem as IDictionary<string, object>);
            }
        }
        private bool PopupVisible { get; set; }
        private bool PopupEliminarVisible { get; set; }
        private bool soloLectura { get; set; }
        private bool nuevo { get; set; }
        /// <summary>
        /// Starts true, so Aceptar is shown until a popup sets the flag.
        /// </summary>
        private bool habilitar { get; set; } = true;

        /// <summary>
        /// Closes the form and undoes edits by copying RegistroAux back into Registro, the grid's
        /// row object. Keys added to Registro after the snapshot are kept.
        /// </summary>
        private void Cerrar()
        {
            PopupVisible = false;
            soloLectura = false;
            nuevo = false;
            CopiarDictionary(RegistroAux, Registro);
        }

        /// <summary>
        /// Saves, closes the form and reloads the table. The reload runs even when ActualizarValor
        /// reported an error, so unsaved edits are then replaced by the database values.
        /// </summary>
        private void Actualizar()
        {
            ActualizarValor();
            PopupVisible = false;
            soloLectura = false;
            nuevo = false;
            ConsultaTabla();

        }
        /// <summary>
        /// Writes Registro to the database with one parameter per column in ListaColumna, named @
        /// plus NombreCampoBD, so field names must be unique and usable in a parameter name. Values
        /// are looked up by display name Nombre; every column in ListaColumna needs an entry in
        /// Registro, otherwise the lookup throws. Any exception goes to ErrorHandler with its
        /// message instead of propagating.
        /// </summary>
        private void ActualizarValor()
        {
            try
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    // The command and the connection are disposed when these blocks end, after
                    // CSql.Execute has returned.
                    using (SqlConnection conex = new SqlConnection(Configuration.GetConnectionString("DefaultConnection")))
                    {
                        string consulta;
                        if (nuevo)
                        {
                            // Example: fields cod and fec on table T give INSERT INTO
                            // referencia2.[T] ([cod], [fec]) VALUES (@cod, @fec). The key is
                            // written only if it is also a configured column.
                            string columnas = string.Join(", ", ListaColumna.Select(x => "[" + x.NombreCampoBD + "]"));
                            string valores = string.Join(", ", ListaColumna.Select(x => "@" + x.NombreCampoBD));
                            consulta = $"INSERT INTO referencia2.[{Tabla.NombreTabla}] ({columnas}) VALUES ({valores})";
                        }
                        else
                        {
                            // Example: the same fields give UPDATE referencia2.[T] SET [cod] =
                            // @cod, [fec] = @fec WHERE [Id] = @id, with @id taken from the row's
                            // key entry.
                            string sets = string.Join(", ", ListaColumna.Select(x => "[" + x.NombreCampoBD + "] = @" + x.NombreCampoBD));
                            consulta = $"UPDATE referencia2.[{Tabla.NombreTabla}] SET {sets} WHERE [" + Tabla.LlaveTabla + "] = @id";
                        }

                        foreach (var columna in ListaColumna)
                        {
                            // A null value is sent as DBNull.Value, so the column is written as
                            // NULL. The DbType comes from ListaTipo by the column's TipoColumnaId.
                            cmd.Parameters.Add(new SqlParameter { DbType = ListaTipo[columna.TipoColumnaId], Value = Registro[columna.Nombre] ?? DBNull.Value, ParameterName = "@" + columna.NombreCampoBD });
                        }
                        if (!nuevo)
                            cmd.Parameters.Add(new SqlParameter { DbType = ListaTipo[(int)PruebaConcepto.Models.TipoColumna.Texto], Value = Registro[Tabla.LlaveTabla], ParameterName = "@id" });

                        cmd.CommandText = consulta;
                        cmd.Connection = conex;
                        CSql.Execute(cmd);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.ProcessError(ex.Message, "Error en el proceso");
            }
        }

        /// <summary>
        /// Makes _selecion the current Registro, snapshots its values into a new RegistroAux for
        /// Cerrar, loads the columns in Posicion order for the form and shows it. The snapshot
        /// copies values, not the dictionary, which is enough because edits replace the numbers,
        /// strings and dates it holds rather than changing them.
        /// </summary>
        private void AsignarValoresPopUp()
        {
            Registro = this._selecion as IDictionary<string, object>;
            RegistroAux = [];
            CopiarDictionary(Registro, RegistroAux);
            ListaColumna = Tabla.ConfiguracionColumna.OrderBy(x => x.Posicion).ToList();
            PopupVisible = true;
        }

        /// <summary>
        /// Stores an editor's new text in Registro, converted to the column's type. Texto stores
        /// the string as it is. Fecha writes nothing here, because the date editor assigns Registro
        /// directly. Example: '42' in an Entero field stores 42. Both parses use the current
        /// culture, the same culture as the ToString calls in the form's callbacks.
        /// </summary>
        private void CambioDatos(int tipoColumnaId, string llave, string valorNuevo)
        {

            switch (tipoColumnaId)
            {
                case (int)PruebaConcepto.Models.TipoColumna.Texto:
                    Registro[llave] = valorNuevo;
                    break;
                case (int)PruebaConcepto.Models.TipoColumna.Entero:
                    // A value that does not parse keeps the old one. A Flotante is kept as double,
                    // as the column and the form's editor are.
                    Registro[llave] = int.TryParse(valorNuevo, out int a) ? int.Parse(valorNuevo) : Registro[llave];
                    break;
                case (int)PruebaConcepto.Models.TipoColumna.Flotante:
                    Registro[llave] = double.TryParse(valorNuevo, out double b) ? double.Parse(valorNuevo) : Registro[llave];
                    break;
                case (int)PruebaConcepto.Models.TipoColumna.Fecha:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Copia los elementos de un diccionario a otro diccionario
        /// </summary>
        /// <param name="original">Valores del diccionario a copiar</param>
        /// <param name="copia">Diccionario donde se realizará la copia</param>
        private static void CopiarDictionary(IDictionary<string, object> original, IDictionary<string, object> copia)
        {
            foreach (var item in original)
            {
                if (copia.ContainsKey(item.Key))
                {
                    copia[item.Key] = item.Value;
                }
                else
                {
                    copia.Add(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Sequence numbers are literals tied to their place in the code so Blazor's diff can match
        /// frames between renders; inside loops they repeat for each item, as Blazor expects. Order
        /// of output: the source and table combo boxes, the Consultar button, a busy indicator or
        /// the grid, the form popup, and the delete confirmation.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>Consulta tablas de referencia</h3>\r\n\r\n");
            builder.OpenComponent<DxFormLayout>(1);
            builder.AddAttribute(2, "CaptionPosition", CaptionPosition.Vertical);
            builder.AddAttribute(3, "CssClass", "w-100");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<DxFormLayoutItem>(5);
                layout.AddAttribute(6, "Caption", "Fuente");
                layout.AddAttribute(7, "ColSpanLg", 6);
                layout.AddAttribute(8, "ColSpanMd", 12);
                layout.AddAttribute(9, "Template", (RenderFragment<object>)(context => item =>
                {
                    item.OpenComponent<DxComboBox<FuenteDatos, FuenteDatos>>(10);
                    item.AddAttribute(11, "Data", ListaFuente);
                    item.AddAttribute(12, "FilteringMode", DataGridFilteringMode.Contains);
                    item.AddAttribute(13, "TextFieldName", "Nombre");
                    item.AddAttribute(14, "Value", Fuente);
                    // Binding through the property setter means picking a source reloads
                    // ListaTabla and selects its first table straight away.
                    item.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<FuenteDatos>(this, valor => Fuente = valor));
                    item.AddAttribute(16, "ValueExpression", (Expression<Func<FuenteDatos>>)(() => Fuente));
                    item.CloseComponent();
                }));
                layout.CloseComponent();
                layout.AddMarkupContent(17, "\r\n    ");
                layout.OpenComponent<DxFormLayoutItem>(18);
                layout.AddAttribute(19, "Caption", "Tabla de referencia");
                layout.AddAttribute(20, "ColSpanLg", 6);
                layout.AddAttribute(21, "ColSpanMd", 12);
                layout.AddAttribute(22, "Template", (RenderFragment<object>)(context => item =>
                {
                    item.OpenComponent<DxComboBox<ConfiguracionBD, ConfiguracionBD>>(23);
                    item.AddAttribute(24, "Data", ListaTabla);
                    item.AddAttribute(25, "FilteringMode", DataGridFilteringMode.Contains);
                    item.AddAttribute(26, "TextFieldName", "Nombre");
                    item.AddAttribute(27, "Value", Tabla);
                    // Picking a table runs Tabla's setter, which clears the rows shown but not
                    // Resultado.
                    item.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<ConfiguracionBD>(this, valor => Tabla = valor));
                    item.AddAttribute(29, "ValueExpression", (Expression<Func<ConfiguracionBD>>)(() => Tabla));
                    item.CloseComponent();
                }));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(30, "\r\n");
            builder.OpenComponent<DxButton>(31);
            builder.AddAttribute(32, "Text", "Consultar");
            builder.AddAttribute(33, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Consulta));
            builder.CloseComponent();

            // The grid appears only once a query has produced Resultado, and the busy indicator
            // takes its place while IsBussy is set.
            if (IsBussy)
            {
                builder.OpenComponent<BussyIndicator>(34);
                builder.CloseComponent();
            }
            else if (Resultado != null)
            {
                builder.OpenComponent<DxDataGrid<dynamic>>(35);
                builder.AddAttribute(36, "Data", DataSource);
                builder.AddAttribute(37, "PageSize", 15);
                builder.AddAttribute(38, "CssClass", "GridCssClass");
                // Column 0 of the result is the key, because ConsultaTabla selects LlaveTabla
                // first.
                builder.AddAttribute(39, "KeyFieldName", Resultado.Columns[0].ToString());
                builder.AddAttribute(40, "AllowSort", false);
                // Row clicks go to OnRowClick, where a double click opens the edit form.
                builder.AddAttribute(41, "RowClick", new Action<DataGridRowClickEventArgs<dynamic>>(OnRowClick));
                builder.AddAttribute(42, "HorizontalScrollBarMode", ScrollBarMode.Auto);
                builder.AddAttribute(43, "VerticalScrollBarMode", ScrollBarMode.Auto);
                // The pager appears once the rows fill more than one page of 15.
                builder.AddAttribute(44, "ShowPager", DataSource.Count > 15);
                builder.AddAttribute(45, "SelectionMode", DataGridSelectionMode.OptimizedMultipleSelection);
                builder.AddAttribute(46, "VerticalScrollableHeight", 400);
                builder.AddAttribute(47, "PagerNavigationMode", PagerNavigationMode.Auto);
                builder.AddAttribute(48, "ColumnResizeMode", DataGridColumnResizeMode.NextColumn);
                // One command column with the row actions, then one grid column per result column
                // in the DataTable's order.
                builder.AddAttribute(49, "Columns", (RenderFragment)(columnas =>
                {
                    columnas.OpenComponent<DxDataGridCommandColumn>(50);
                    columnas.AddAttribute(51, "Width", "80px");
                    columnas.AddAttribute(52, "FixedStyle", DataGridFixedStyle.None);
                    columnas.AddAttribute(53, "HeaderCellTemplate", (RenderFragment)(encabezado =>
                    {
                        encabezado.OpenElement(54, "a");
                        encabezado.AddAttribute(55, "class", "oi oi-plus");
                        encabezado.AddAttribute(56, "title", "Agregar una nueva fila");
                        // The plus icon in the header starts a new row from RegistroDefault.
                        encabezado.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Adicionar()));
                        encabezado.AddAttribute(58, "href", "javascript:void(0);");
                        encabezado.CloseElement();
                    }));
                    columnas.AddAttribute(59, "CellTemplate", (RenderFragment<object>)(context => celda =>
                    {
                        // Each cell captures its own row, so the three icons act on that row's
                        // dictionary, the same object the grid holds.
                        IDictionary<string, object> dataItem = context as IDictionary<string, object>;
                        celda.OpenElement(60, "a");
                        celda.AddAttribute(61, "class", "fas fa-search");
                        celda.AddAttribute(62, "style", "padding-right: 5px");
                        celda.AddAttribute(63, "title", "Ver fila");
                        celda.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Ver(dataItem)));
                        celda.AddAttribute(65, "href", "javascript:void(0);");
                        celda.CloseElement();
                        celda.AddMarkupContent(66, "\r\n                        ");
                        celda.OpenElement(67, "a");
                        celda.AddAttribute(68, "class", "fas fa-pencil-alt");
                        celda.AddAttribute(69, "style", "padding-right: 5px");
                        celda.AddAttribute(70, "title", "Editar fila");
                        celda.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Editar(dataItem)));
                        celda.AddAttribute(72, "href", "javascript:void(0);");
                        celda.CloseElement();
                        celda.AddMarkupContent(73, "\r\n                        ");
                        celda.OpenElement(74, "a");
                        celda.AddAttribute(75, "class", "fas fa-times");
                        celda.AddAttribute(76, "title", "Eliminar fila");
                        celda.AddAttribute(77, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Eliminar(dataItem)));
                        celda.AddAttribute(78, "href", "javascript:void(0);");
                        celda.CloseElement();
                    }));
                    columnas.CloseComponent();

                    // Grid columns follow the DataTable's column types. DateTime gets a date
                    // column, Int32 and Double get spin columns with N0 and G formats, and String
                    // or any other type gets a plain column. Dates fetched through CONVERT are
                    // strings and fall under String.
                    foreach (DataColumn columna in Resultado.Columns)
                    {
                        switch (columna.DataType.FullName)
                        {
                            case "System.DateTime":
                                columnas.OpenComponent<DxDataGridDateEditColumn>(79);
                                columnas.AddAttribute(80, "Field", columna.ToString());
                                columnas.AddAttribute(81, "DisplayFormat", "dd/MM/yyyy");
                                columnas.AddAttribute(82, "EditorFormat", "d");
                                columnas.AddAttribute(83, "Width", "70px");
                                columnas.CloseComponent();
                                break;
                            case "System.String":
                                columnas.OpenComponent<DxDataGridColumn>(84);
                                columnas.AddAttribute(85, "Field", columna.ToString());
                                columnas.AddAttribute(86, "Width", "120px");
                                columnas.CloseComponent();
                                break;
                            case "System.Int32":
                                columnas.OpenComponent<DxDataGridSpinEditColumn>(87);
                                columnas.AddAttribute(88, "Field", columna.ToString());
                                columnas.AddAttribute(89, "Width", "70px");
                                columnas.AddAttribute(90, "DisplayFormat", "N0");
                                columnas.CloseComponent();
                                break;
                            case "System.Double":
                                columnas.OpenComponent<DxDataGridSpinEditColumn>(91);
                                columnas.AddAttribute(92, "Field", columna.ToString());
                                columnas.AddAttribute(93, "Width", "70px");
                                columnas.AddAttribute(94, "DisplayFormat", "G");
                                columnas.CloseComponent();
                                break;
                            default:
                                columnas.OpenComponent<DxDataGridColumn>(95);
                                columnas.AddAttribute(96, "Field", columna.ToString());
                                columnas.AddAttribute(97, "Width", "70px");
                                columnas.CloseComponent();
                                break;
                        }
                    }
                }));
                // Keeps the grid instance so Tabla's setter can call Refresh on it.
                builder.AddComponentReferenceCapture(98, referencia => Grid = (DxDataGrid<dynamic>)referencia);
                builder.CloseComponent();
            }

            // The form popup is built only while a table is chosen, since its header and fields
            // come from that table's configuration. Its visibility follows PopupVisible.
            if (Tabla != null)
            {
                builder.OpenComponent<DxPopup>(99);
                builder.AddAttribute(100, "HeaderText", Tabla.Nombre);
                builder.AddAttribute(101, "Width", "auto");
                builder.AddAttribute(102, "Visible", PopupVisible);
                // VisibleChanged only sets PopupVisible. Restoring the row from RegistroAux
                // happens in Cerrar alone.
                builder.AddAttribute(103, "VisibleChanged", EventCallback.Factory.Create<bool>(this, valor => PopupVisible = valor));
                builder.AddAttribute(104, "ChildContent", (RenderFragment)(popup =>
                {
                    popup.OpenComponent<DxFormLayout>(105);
                    popup.AddAttribute(106, "CaptionPosition", CaptionPosition.Vertical);
                    popup.AddAttribute(107, "CssClass", "w-100");
                    popup.AddAttribute(108, "ChildContent", (RenderFragment)(formulario =>
                    {
                        // ListaColumna is null until the first popup opens, so the form has no
                        // fields before then.
                        if (ListaColumna != null)
                        {
                            text = new List<DxTextBox>();
                            foreach (var columna in ListaColumna)
                            {
                                // The value is read once per render, and a key missing from
                                // Registro shows as an empty field. Because foreach gives each
                                // iteration its own columna, every editor's callback writes to its
                                // own column.
                                object valor = Registro.ContainsKey(columna.Nombre) ? Registro[columna.Nombre] : null;
                                var tipoColumna = (PruebaConcepto.Models.TipoColumna)columna.TipoColumnaId;
                                formulario.OpenComponent<DxFormLayoutItem>(109);
                                formulario.AddAttribute(110, "Caption", columna.Nombre);
                                formulario.AddAttribute(111, "ColSpanLg", 6);
                                formulario.AddAttribute(112, "ColSpanMd", 12);
                                formulario.AddAttribute(113, "Template", (RenderFragment<object>)(context => editor =>
                                {
                                    switch (tipoColumna)
                                    {
                                        case PruebaConcepto.Models.TipoColumna.Entero:
                                            editor.OpenComponent<DxSpinEdit<int>>(118);
                                            // A null value shows as 0 through the "0" fallback.
                                            editor.AddAttribute(119, "Value", int.Parse(valor?.ToString() ?? "0"));
                                            editor.AddAttribute(120, "ReadOnly", soloLectura);
                                            editor.AddAttribute(121, "ShowSpinButtons", false);
                                            editor.AddAttribute(122, "DisplayFormat", "N0");
                                            editor.AddAttribute(123, "Mask", "N0");
                                            editor.AddAttribute(124, "ValueChanged", EventCallback.Factory.Create<int>(this, valorNuevo => CambioDatos(columna.TipoColumnaId, columna.Nombre, valorNuevo.ToString())));
                                            editor.CloseComponent();
                                            break;
                                        case PruebaConcepto.Models.TipoColumna.Fecha:
                                            editor.OpenComponent<DxDateEdit<DateTime>>(125);
                                            editor.AddAttribute(126, "DisplayFormat", "dd/MM/yyyy");
                                            editor.AddAttribute(127, "Format", "dd/MM/yyyy");
                                            // Null shows today's date. Otherwise the value, either
                                            // a DateTime or the dd/mm/yyyy text from the select,
                                            // goes through Convert.ToDateTime. A change is stored
                                            // in Registro as a DateTime.
                                            editor.AddAttribute(128, "Date", valor != null ? Convert.ToDateTime(valor) : DateTime.Today);
                                            editor.AddAttribute(129, "ReadOnly", soloLectura);
                                            editor.AddAttribute(130, "DateChanged", EventCallback.Factory.Create<DateTime>(this, valorNuevo => Registro[columna.Nombre] = valorNuevo));
                                            editor.CloseComponent();
                                            break;
                                        case PruebaConcepto.Models.TipoColumna.Flotante:
                                            editor.OpenComponent<DxSpinEdit<double>>(131);
                                            // A null value shows through the "0.0" fallback. A
                                            // change passes through CambioDatos and is stored as a
                                            // double.
                                            editor.AddAttribute(132, "Value", double.Parse(valor?.ToString() ?? "0.0"));
                                            editor.AddAttribute(133, "ReadOnly", soloLectura);
                                            editor.AddAttribute(134, "ShowSpinButtons", false);
                                            editor.AddAttribute(135, "Mask", NumericMask.RealNumber);
                                            editor.AddAttribute(136, "ValueChanged", EventCallback.Factory.Create<double>(this, valorNuevo => CambioDatos(columna.TipoColumnaId, columna.Nombre, valorNuevo.ToString())));
                                            editor.CloseComponent();
                                            break;
                                        case PruebaConcepto.Models.TipoColumna.Texto:
                                        default:
                                            // Texto and any unlisted type get a text box, with
                                            // null shown as an empty string.
                                            editor.OpenComponent<DxTextBox>(114);
                                            editor.AddAttribute(115, "Text", valor?.ToString() ?? string.Empty);
                                            editor.AddAttribute(116, "ReadOnly", soloLectura);
                                            editor.AddAttribute(117, "TextChanged", EventCallback.Factory.Create<string>(this, valorNuevo => CambioDatos(columna.TipoColumnaId, columna.Nombre, valorNuevo)));
                                            editor.CloseComponent();
                                            break;
                                    }
                                }));
                                formulario.CloseComponent();
                            }
                        }
                    }));
                    popup.CloseComponent();
                    popup.AddMarkupContent(137, "\r\n        ");
                    popup.OpenComponent<DxButton>(138);
                    popup.AddAttribute(139, "Text", "Aceptar");
                    popup.AddAttribute(140, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Actualizar));
                    // Aceptar shows only when habilitar is set, so Ver offers only Cerrar.
                    popup.AddAttribute(141, "Visible", habilitar);
                    popup.CloseComponent();
                    popup.AddMarkupContent(142, "\r\n        ");
                    popup.OpenComponent<DxButton>(143);
                    popup.AddAttribute(144, "Text", "Cerrar");
                    popup.AddAttribute(145, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Cerrar));
                    popup.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // The delete confirmation is always in the tree and shown by PopupEliminarVisible. Si
            // deletes Registro's row and queries again, while No only hides the popup.
            builder.OpenComponent<DxPopup>(146);
            builder.AddAttribute(147, "HeaderText", "Confirmación");
            builder.AddAttribute(148, "Width", "auto");
            builder.AddAttribute(149, "Visible", PopupEliminarVisible);
            builder.AddAttribute(150, "VisibleChanged", EventCallback.Factory.Create<bool>(this, valor => PopupEliminarVisible = valor));
            builder.AddAttribute(151, "ChildContent", (RenderFragment)(confirmacion =>
            {
                confirmacion.AddMarkupContent(152, "<p>¿Desea eliminar el registro seleccionado?</p>\r\n    ");
                confirmacion.OpenComponent<DxButton>(153);
                confirmacion.AddAttribute(154, "Text", "Si");
                confirmacion.AddAttribute(155, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmarEliminar));
                confirmacion.CloseComponent();
                confirmacion.AddMarkupContent(156, "\r\n    ");
                confirmacion.OpenComponent<DxButton>(157);
                confirmacion.AddAttribute(158, "Text", "No");
                confirmacion.AddAttribute(159, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, CancelarEliminar));
                confirmacion.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
