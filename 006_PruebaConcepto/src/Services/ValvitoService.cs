/*
 * Serves the screens of a product configurator. Most reads go through EF Core on ValvitoDbContext:
 * packages, products, plans, parameter lists, workflow steps and task parameters. Grid edits to
 * parameter definitions and list values are written back with one SaveChanges per call.
 * GetPasosWorkflow and OrdenarTareasPasos turn a workflow's transitions into an ordered step list,
 * which GetTareasPasos and GetDefinicionParametros use; GetDefinicionParametros assembles a
 * ProcesoInfo that GuardarProceso writes to disk as JSON and, when configured, gzip. Reference
 * tables are created with raw DDL and registered in TablasReferenciaDbContext. File loads run in
 * two phases: CargueArchivos registers the files, then EjecuteCargueArchivos consumes the id lists
 * it returned, index by index.
 */
using Infraestructura.Data;
using Infraestructura.Models.POCO;
using Kernel.Helpers;
using static Kernel.Helpers.Helpers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Modelos;
using PruebaConcepto.Helpers;
using PruebaConcepto.Models;
using System.IO.Compression;
using NE.CLib.Data;
using System.Data;
using System.Data.SqlClient;
using TablasReferencia.Data;

namespace PruebaConcepto.Services
{
    /// <summary>
    /// Uses two EF Core contexts: ValvitoDbContext for products, workflows and parameter
    /// definitions, and TablasReferenciaDbContext for reference-table metadata, uploaded files and
    /// load processes. The ADO.NET calls build their own SqlConnection from the DefaultConnection
    /// string instead of using either context.
    /// </summary>
    public class ValvitoService(ValvitoDbContext valvitoDbContext,
        ILogger<ValvitoService> logger,
        TablasReferenciaDbContext tablasReferenciaDbContext,
        IConfiguration configuration,
        CotizadorService cotizadorService,
        IWebHostEnvironment hostingEnvironment)
    {
        private readonly ValvitoDbContext _valvitoDbContext = valvitoDbContext;
        private readonly ILogger<ValvitoService> _logger = logger;
        private readonly TablasReferenciaDbContext _tablasReferenciaDbContext = tablasReferenciaDbContext;
        private readonly IConfiguration _configuration = configuration;
        private readonly CotizadorService _cotizadorService = cotizadorService;
        private readonly IWebHostEnvironment _hostingEnvironment = hostingEnvironment;


        #region Definir plan trabajo

        /// <summary>
        /// The collection expression runs the query once, sorted by name. Each row is tagged
        /// Entity.Paquete, so callers holding a bare EntityInfo know which table its RecordId
        /// belongs to.
        /// </summary>
        public List<EntityInfo> GetPaquetes()
        {
            return [.. _valvitoDbContext.Paquete.OrderBy(x => x.Nombre).Select(x => new EntityInfo(x.PaqueteId, x.Nombre, Entity.Paquete))];
        }

        /// <summary>
        /// Same shape as GetPaquetes, with rows tagged Entity.Producto.
        /// </summary>
        public List<EntityInfo> GetProductos()
        {
            return [.. _valvitoDbContext.Producto.OrderBy(x => x.Nombre).Select(x => new EntityInfo(x.ProductoId, x.Nombre, Entity.Producto))];
        }

        /// <summary>
        /// Lists every parameter list by name, tagged Entity.ParametroLista; these are the ids that
        /// GetParametrosValor and GuardarParametrosValor take.
        /// </summary>
        public List<EntityInfo> GetParametrosLista()
        {
            return _valvitoDbContext.ParametroLista
                .OrderBy(x => x.Nombre)
                .Select(x => new EntityInfo(x.ParametroListaId, x.Nombre, Entity.ParametroLista))
                .ToList();
        }

        /// <summary>
        /// Returns only the values of the given list, sorted by name. An id with no values, or no
        /// such list, gives an empty list rather than an error.
        /// </summary>
        public List<ParametroValorInfo> GetParametrosValor(int parametroListaId)
        {
            return _valvitoDbContext.ParametroValor
                .Where(x => x.ParametroListaId == parametroListaId).OrderBy(y => y.Nombre)
                .Select(p => new ParametroValorInfo()
                {
                    ParametroValorId = p.ParametroValorId,
                    Nombre = p.Nombre,
                    Descripcion = p.Descripcion,
                    Valor = p.Valor
                })
                .ToList();
        }

        /// <summary>
        /// CotizadorService decides whether the rule text is valid and fills errorMessage on both
        /// paths. Only a valid rule is copied into its DefinicionRegla row and saved at once, so
        /// the stored text is always the last text that passed validation.
        /// </summary>
        public bool ValidarRegla(TareaRegla tareaRegla, out string errorMessage)
        {
            // The IsEnabled guard skips building the log call when Information logging is off.
            if (_logger.IsEnabled(LogLevel.Information))
            {
                _logger.LogInformation("Validando regla {regla}", tareaRegla.Nombre);
            }
            if (_cotizadorService.ValidarRegla(tareaRegla.Regla, out errorMessage))
            {
                var reglaDb = _valvitoDbContext.DefinicionRegla.FirstOrDefault(x => x.DefinicionReglaId == tareaRegla.ReglaId);
                if (_logger.IsEnabled(LogLevel.Information))
                {
                    _logger.LogInformation("Validación de regla {regla} exitosa", tareaRegla.Nombre);
                }

                // Only the rule text is written back; the rule's name and other fields in the
                // database are left as they are.
                reglaDb.Regla = tareaRegla.Regla;
                _valvitoDbContext.SaveChanges();

                return true;
            }
            else
            {
                _logger.LogWarning("Validación de regla {regla} con errores", tareaRegla.Nombre);
                return false;
            }
        }

        #endregion

        #region Workflow

        /// <summary>
        /// Applies one grid's edits for one task. tareaId, alcanceId and definicionAgrupacionId are
        /// stamped onto every changed row, so every row in data must belong to that task, scope
        /// type and grouping. Rows without IsChanged are skipped. New rows are inserted, existing
        /// rows are reloaded by id and overwritten field by field, and deleted rows are removed;
        /// all of it goes through a single SaveChanges.
        /// </summary>
        public void GuardarParametros(int tareaId, int alcanceId, int? definicionAgrupacionId, List<TareaParametro> data, List<TareaParametro> deletedItems)
        {
            // Set once any entity is added, modified or removed, so an untouched grid causes no
            // database round trip.
            var guardar = false;
            // Pairs each new grid row with the entity created for it, so the key generated on save
            // can be copied back to the row.
            var nuevos = new List<(TareaParametro Item, DefinicionParametro Fila)>();

            foreach (var item in data)
            {
                if (item.IsChanged)
                {
                    DefinicionParametro definicionParametro;
                    if (item.IsNewRow)
                    {
                        definicionParametro = new DefinicionParametro();
                    }
                    else
                    {
                        // An existing row whose id is no longer in the table comes back null and
                        // is skipped below without error.
                        definicionParametro = _valvitoDbContext.DefinicionParametro.FirstOrDefault(x => x.DefinicionParametroId == item.DefinicionParametroId);
                    }

                    if (definicionParametro is not null)
                    {
                        definicionParametro.AlcanceTipoId = alcanceId;
                        definicionParametro.DefinicionTareaId = tareaId;
                        definicionParametro.Captura = item.Captura;
                        // The enum values are stored directly as the foreign key ids of the
                        // consolidation and type tables.
                        definicionParametro.ConsolidacionTipoId = (int)item.Consolidacion;
                        definicionParametro.DefinicionAgrupacionId = definicionAgrupacionId;
                        definicionParametro.Descripcion = item.Descripcion;
                        definicionParametro.Entrada = item.Entrada;
                        definicionParametro.Formato = item.Formato;
                        definicionParametro.Identificador = item.Identificador;
                        definicionParametro.Nombre = item.Nombre;
                        // A row with no ParametroLista clears the list link, so the parameter
                        // stops offering list values.
                        definicionParametro.ParametroListaId = item.ParametroLista?.RecordId;
                        definicionParametro.Posicion = item.Posicion;
                        definicionParametro.Presentacion = item.Presentacion;
                        definicionParametro.RegexValidacion = item.RegexValidacion;
                        definicionParametro.Salida = item.Salida;
                        definicionParametro.TipoId = (int)item.Tipo;

                        guardar = true;
                        if (item.IsNewRow)
                        {
                            _valvitoDbContext.DefinicionParametro.Add(definicionParametro);
                            nuevos.Add((item, definicionParametro));
                        }
                    }
                }
            }

            // Deleted rows are found by id; any row already gone from the table is ignored.
            foreach (var item in deletedItems)
            {
                var definicionParametro = _valvitoDbContext.DefinicionParametro.FirstOrDefault(x => x.DefinicionParametroId == item.DefinicionParametroId);
                if (definicionParametro is not null)
                {
                    _valvitoDbContext.DefinicionParametro.Remove(definicionParametro);
                    guardar = true;
                }
            }

            if (guardar)
            {
                _valvitoDbContext.SaveChanges();
                // The change flags are cleared only after a successful save, and new rows take
                // their ids, so the grid can be submitted again without creating duplicate rows.
                nuevos.ForEach(x => x.Item.DefinicionParametroId = x.Fila.DefinicionParametroId);
                data.ForEach(item => item.IsChanged = item.IsNewRow = false);
            }
            // The deleted list is emptied even when nothing was found to remove, so the same
            // deletions are not sent again.
            deletedItems.Clear();
        }

        /// <summary>
        /// Saves the values of a parameter list as GuardarParametros saves a task's parameters:
        /// changed rows are inserted or updated, rows in deletedItems are removed, all with a single
        /// SaveChanges. A list id of 0 or less throws.
        /// </summary>
        public void GuardarParametrosValor(List<ParametroValorInfo> data, List<ParametroValorInfo> deletedItems, int parametroListaId)
        {
            ArgumentNullException.ThrowIfNull(data, nameof(data));
            ArgumentNullException.ThrowIfNull(deletedItems, nameof(deletedItems));
            if (parametroListaId <= 0)
            {
                throw new ArgumentNullException(nameof(parametroListaId));
            }

            var nuevos = new List<(ParametroValorInfo Item, ParametroValor Fila)>();
            foreach (var item in data.Where(x => x.IsChanged))
            {
                // A new value takes the list id passed in, while an existing value keeps its
                // stored list id. A changed row whose id is no longer in the table is skipped.
                var parametroValor = item.IsNewRow
                    ? new ParametroValor { ParametroListaId = parametroListaId }
                    : _valvitoDbContext.ParametroValor.FirstOrDefault(x => x.ParametroValorId == item.ParametroValorId);
                if (parametroValor is null) continue;

                parametroValor.Nombre = item.Nombre;
                parametroValor.Valor = item.Valor;
                parametroValor.Descripcion = item.Descripcion;
                if (item.IsNewRow)
                {
                    _valvitoDbContext.ParametroValor.Add(parametroValor);
                    nuevos.Add((item, parametroValor));
                }
            }

            // Deletions are limited to values of this list, so an id from another list in
            // deletedItems removes nothing. RemoveRange loads the matching rows and marks them
            // deleted before the save.
            var borrados = deletedItems.Select(x => x.ParametroValorId).ToList();
            _valvitoDbContext.ParametroValor.RemoveRange(_valvitoDbContext.ParametroValor
                .Where(x => x.ParametroListaId == parametroListaId && borrados.Contains(x.ParametroValorId)));

            // Runs even when nothing changed. deletedItems is not cleared here, unlike
            // GuardarParametros.
            _valvitoDbContext.SaveChanges();
            nuevos.ForEach(x => x.Item.ParametroValorId = x.Fila.ParametroValorId);
            data.ForEach(item => item.IsChanged = item.IsNewRow = false);
        }

        /// <summary>
        /// Filas producto → plan → amparo del registro maestro (los productos del paquete, o el
        /// producto), una por amparo, con la definición de proceso del producto en el workflow.
        /// </summary>
        public List<Dato> GetDatos(EntityInfo masterRecord, EntityInfo entityInfo, int workflowId)
        {
            // A package is expanded to its products through PaqueteProducto; a product stands for
            // itself. An empty package gives an empty result.
            var esPaquete = masterRecord.Entity == Entity.Paquete;
            List<int> productoIds = esPaquete
                ? [.. _valvitoDbContext.PaqueteProducto.Where(x => x.PaqueteId == masterRecord.RecordId).Select(x => x.ProductoId)]
                : [masterRecord.RecordId];
            // The workflow name is fetched once and copied into every row; it is null if the id
            // does not exist.
            var workflow = _valvitoDbContext.Workflow.Where(x => x.WorkflowId == workflowId).Select(x => x.Nombre).FirstOrDefault();

            // Returns one row per plan–amparo pair. For each row, the process definition is the
            // first one, among all of the product's Definicion rows, that belongs to the workflow;
            // when there is none, both names are null. AsEnumerable moves the Dato construction to
            // memory. PaqueteId -1 and an empty Paquete mark rows whose master record is a
            // product.
            return [.. _valvitoDbContext.PlanAmparo
                .Where(x => productoIds.Contains(x.Plan.ProductoId))
                .Select(x => new
                {
                    x.Plan.ProductoId, Producto = x.Plan.Producto.Nombre, x.PlanId, Plan = x.Plan.Nombre, x.AmparoId, Amparo = x.Amparo.Nombre,
                    DefinicionProceso = x.Plan.Producto.Definicion.SelectMany(d => d.DefinicionProceso).Where(d => d.WorkflowId == workflowId)
                        .Select(d => new { d.Nombre, Proceso = d.Proceso.Nombre }).FirstOrDefault()
                })
                .AsEnumerable()
                .Select(x => new Dato(entityInfo, workflowId, workflow, x.ProductoId, x.Producto, x.PlanId, x.Plan, x.AmparoId, x.Amparo,
                    x.DefinicionProceso?.Nombre, x.DefinicionProceso?.Proceso)
                {
                    PaqueteId = esPaquete ? masterRecord.RecordId : -1,
                    Paquete = esPaquete ? masterRecord.Nombre : ""
                })];
        }

        /// <summary>
        /// Definiciones de proceso de la entidad (paquete, producto o plan) en el workflow; los
        /// amparos no tienen.
        /// </summary>
        public List<DatosProceso> GetDatoProcesos(EntityInfo masterRecord, EntityInfo entityInfo, int workflowId)
        {
            // A product matches only its own product-level definitions, because PlanId must be
            // null, so its plans' definitions are not mixed in. A plan matches on PlanId alone.
            // Any other entity, such as an amparo, gets a filter that is always false and an empty
            // list.
            var id = entityInfo.RecordId;
            var definicionesProceso = _valvitoDbContext.DefinicionProceso.Where(x => x.WorkflowId == workflowId);
            definicionesProceso = entityInfo.Entity switch
            {
                Entity.Paquete => definicionesProceso.Where(x => x.Definicion.PaqueteId == id),
                Entity.Producto => definicionesProceso.Where(x => x.Definicion.ProductoId == id && x.Definicion.PlanId == null),
                Entity.Plan => definicionesProceso.Where(x => x.Definicion.PlanId == id),
                _ => definicionesProceso.Where(x => false)
            };

            // Sorted by definition name; the master record, entity id and entity name are repeated
            // in every row.
            return [.. definicionesProceso.OrderBy(x => x.Nombre)
                .Select(x => new { x.DefinicionProcesoId, x.Nombre, x.ProcesoId, Proceso = x.Proceso.Nombre })
                .AsEnumerable()
                .Select(x => new DatosProceso(masterRecord, id, entityInfo.Nombre, x.DefinicionProcesoId, x.Nombre, x.ProcesoId, x.Proceso))];
        }

        /// <summary>
        /// Tareas de una definición de proceso con sus parámetros y reglas, por alcance y
        /// agrupación.
        /// </summary>
        public List<TareaProceso> GetTareaProcesos(int definicionProcesoId, int workflowId, List<int> productosKey)
        {
            // Loads every parameter of the whole process definition in one query, ordered by
            // Posicion, instead of one query per task. GetAlcances then groups these rows in
            // memory, and Where keeps that order within each scope.
            var parametros = _valvitoDbContext.DefinicionParametro
                .Where(x => x.DefinicionTarea.DefinicionProcesoId == definicionProcesoId)
                .OrderBy(x => x.Posicion)
                .Select(x => new TareaProcesoAux(x.DefinicionAgrupacionId, x.DefinicionTareaId, x.DefinicionTarea.Nombre, x.DefinicionParametroId, x.Nombre, x.Descripcion,
                    x.Entrada, x.Salida, x.Identificador, x.AlcanceTipoId, x.AlcanceTipo.Nombre, x.DefinicionAgrupacion.Nombre, (Modelos.Tipo)x.TipoId, x.Captura, x.Presentacion,
                    x.Posicion, (Consolidacion)x.ConsolidacionTipoId, x.Formato, x.ParametroListaId, x.RegexValidacion))
                .ToList();
            // Rules are loaded the same way, ordered by Orden. A scope that has rules but no
            // parameters still gets an entry, because GetAlcances concatenates both sources before
            // Distinct.
            var reglas = _valvitoDbContext.DefinicionRegla
                .Where(x => x.DefinicionTarea.DefinicionProcesoId == definicionProcesoId)
                .OrderBy(x => x.Orden)
                .Select(x => new
                {
                    TareaId = x.DefinicionTareaId, x.AlcanceTipoId, x.DefinicionAgrupacionId, Alcance = x.AlcanceTipo.Nombre, NombreAlcance = x.DefinicionAgrupacion.Nombre,
                    TareaRegla = new TareaRegla(x.DefinicionReglaId, x.Nombre, x.Regla)
                })
                .ToList();

            // Un alcance por tipo y agrupación, tenga parámetros, reglas o ambos.
            List<TareaAlcance> GetAlcances(int tareaId) => [.. parametros.Where(x => x.TareaId == tareaId)
                .Select(x => (x.AlcanceTipoId, x.DefinicionAgrupacionId, x.Alcance, x.NombreAlcance))
                .Concat(reglas.Where(x => x.TareaId == tareaId).Select(x => (x.AlcanceTipoId, x.DefinicionAgrupacionId, x.Alcance, x.NombreAlcance)))
                .Distinct()
                .OrderBy(x => x.AlcanceTipoId).ThenBy(x => x.NombreAlcance)
                .Select(a => new TareaAlcance(a.AlcanceTipoId, a.DefinicionAgrupacionId, a.NombreAlcance is null ? a.Alcance : $"{a.Alcance}: {a.NombreAlcance}",
                    [.. parametros.Where(x => x.TareaId == tareaId && x.AlcanceTipoId == a.AlcanceTipoId && x.DefinicionAgrupacionId == a.DefinicionAgrupacionId)
                        .Select(x => new TareaParametro(x.DefinicionParametroId, x.Parametro, x.Identificador, x.DescripcionParametro, x.Tipo, x.Entrada, x.Salida,
                            x.Captura ?? false, x.Presentacion, x.Posicion, x.Consolidacion, x.Formato, x.ParametroListaId, x.RegexValidacion))],
                    [.. reglas.Where(x => x.TareaId == tareaId && x.AlcanceTipoId == a.AlcanceTipoId && x.DefinicionAgrupacionId == a.DefinicionAgrupacionId)
                        .Select(x => x.TareaRegla)]))];

            // Tasks are filtered by workflow as well, so a definition id from another workflow
            // yields nothing. For each task, GetAlcances builds labels such as "X: Y" for scope X
            // with grouping Y, or just "X" when there is no grouping name. A null Captura becomes
            // false.
            return [.. _valvitoDbContext.DefinicionTarea
                .Where(x => x.DefinicionProcesoId == definicionProcesoId && x.DefinicionProceso.WorkflowId == workflowId)
                .OrderBy(x => x.Nombre)
                .Select(x => new { x.DefinicionTareaId, x.Nombre })
                .AsEnumerable()
                .Select(x => new TareaProceso(x.DefinicionTareaId, x.Nombre, GetAlcances(x.DefinicionTareaId)))];
        }

        /// <summary>
        /// Pasos del workflow en orden, una fila por paso y producto con las tareas que el producto
        /// ejecuta en el paso. Con definicionProcesoId -1 (paquete) cuentan las tareas de todos los
        /// productos; si no, las de esa definición de proceso.
        /// </summary>
        public List<TareaPasoInfo> GetTareasPasos(int definicionProcesoId, int workflowId, List<int> productoIds)
        {
            // A task counts under its definition's product, or, for a plan-level definition, under
            // the plan's product. The int? cast lets the ?? be translated to SQL. Package-level
            // definitions have neither, so their ProductoId is null and they never match a product
            // below. Definition id -1 turns the definition filter off.
            var tareas = _valvitoDbContext.TareaPaso
                .Where(x => x.Paso.WorkflowId == workflowId && (definicionProcesoId == -1 || x.DefinicionTarea.DefinicionProcesoId == definicionProcesoId))
                .Select(x => new
                {
                    x.PasoId, Tarea = x.DefinicionTarea.Nombre,
                    ProductoId = x.DefinicionTarea.DefinicionProceso.Definicion.ProductoId ?? (int?)x.DefinicionTarea.DefinicionProceso.Definicion.Plan.ProductoId
                })
                .ToList();

            // DistinctBy keeps one row per step: the first one after ordering, which carries the
            // first outgoing transition. Each step is then crossed with every product, so 3 steps
            // and 2 products give 6 rows. Tarea joins the matching task names with ", " and is
            // empty when the product has none in that step.
            return [.. from paso in OrdenarTareasPasos(GetPasosWorkflow(workflowId)).DistinctBy(x => x.RecordId)
                       from productoId in productoIds
                       select paso with
                       {
                           ProductoId = productoId,
                           Tarea = string.Join(", ", tareas.Where(x => x.PasoId == paso.RecordId && x.ProductoId == productoId).Select(x => x.Tarea))
                       }];
        }

        /// <summary>
        /// Pasos del workflow, una fila por transición de salida (DestinoId 0 si no tiene); las
        /// transiciones con condición falsa van de últimas. OrigenId es el paso de la primera
        /// transición que llega, 0 si ninguna llega.
        /// </summary>
        private List<TareaPasoInfo> GetPasosWorkflow(int workflowId)
        {
            // Sorting on CondicionResultado == false puts false after true and null, so the first
            // destination of a decision step is its true or unconditional branch.
            // OrdenarTareasPasos follows that branch as the main path. For example, step 5 with a
            // true transition to 6 and a false one to 7 yields rows 5→6 and 5→7. A step with no
            // exit yields a single row with destination 0, and OrigenId is 0 when nothing leads to
            // the step.
            return [.. _valvitoDbContext.Paso
                .Where(x => x.WorkflowId == workflowId)
                .OrderBy(x => x.PasoId)
                .Select(x => new
                {
                    x.PasoId, x.Nombre, x.TipoPasoId,
                    OrigenId = x.TransicionPasoFinal.OrderBy(t => t.TransicionId).Select(t => t.PasoInicialId).FirstOrDefault(),
                    DestinoIds = x.TransicionPasoInicial.OrderBy(t => t.CondicionResultado == false).ThenBy(t => t.TransicionId).Select(t => t.PasoFinalId).ToList()
                })
                .AsEnumerable()
                .SelectMany(x => x.DestinoIds.DefaultIfEmpty(0)
                    .Select(destinoId => new TareaPasoInfo(x.PasoId, x.Nombre, (Models.TipoPaso)x.TipoPasoId, x.OrigenId, destinoId)))];
        }

        /// <summary>
        /// Workflow de la primera definición de proceso del producto; 0 si no tiene.
        /// </summary>
        public int GetWorkflowId(EntityInfo producto)
        {
            // "First" means the lowest DefinicionProcesoId among definitions whose Definicion has
            // this ProductoId. FirstOrDefault on an int gives 0 when there is none.
            return _valvitoDbContext.DefinicionProceso
                .Where(x => x.Definicion.ProductoId == producto.RecordId)
                .OrderBy(x => x.DefinicionProcesoId)
                .Select(x => x.WorkflowId)
                .FirstOrDefault();
        }

        /// <summary>
        /// Workflows de las definiciones de proceso del paquete o producto; con todos, un paquete
        /// suma los workflows de sus productos.
        /// </summary>
        public List<EntityInfo> GetWorkflows(EntityInfo masterRecord, int workflowId, bool todos = false)
        {
            var id = masterRecord.RecordId;
            var esPaquete = masterRecord.Entity == Entity.Paquete;
            List<int> productoIds = esPaquete && todos
                ? [.. _valvitoDbContext.PaqueteProducto.Where(x => x.PaqueteId == id).Select(x => x.ProductoId)]
                : [];

            return [.. _valvitoDbContext.DefinicionProceso
                .Where(x => (esPaquete ? x.Definicion.PaqueteId == id : x.Definicion.ProductoId == id) || productoIds.Contains(x.Definicion.ProductoId ?? 0))
                .Select(x => new { x.WorkflowId, x.Workflow.Nombre })
                .Distinct()
                .OrderBy(x => x.Nombre)
                .AsEnumerable()
                .Select(x => new EntityInfo(x.WorkflowId, x.Nombre, Entity.Proceso))];
        }

        /// <summary>
        /// Productos del paquete por nombre, cada uno con sus planes.
        /// </summary>
        public List<ProductoPlan> GetProductosPlanes(int paqueteId)
        {
            // Runs two queries, products and then all their plans, and joins them in memory. index
            // is the product's 0-based position in name order; products A and B get 0 and 1. A
            // product without plans gets an empty plan list.
            var productos = _valvitoDbContext.PaqueteProducto
                .Where(x => x.PaqueteId == paqueteId)
                .OrderBy(x => x.Producto.Nombre)
                .Select(x => new DatoGenerico(x.PaqueteId, x.Paquete.Nombre, x.ProductoId, x.Producto.Nombre))
                .ToList();
            var productoIds = productos.Select(x => x.ProductoId).ToList();
            var planes = _valvitoDbContext.Plan.Where(x => productoIds.Contains(x.ProductoId)).OrderBy(x => x.Nombre).ToList();

            return [.. productos.Select((x, index) => new ProductoPlan(x.ProductoId, x.NombreProducto, index,
                [.. planes.Where(p => p.ProductoId == x.ProductoId).Select(p => new PlanInfo(p.PlanId, p.Nombre))]))];
        }

        /// <summary>
        /// Arma el proceso de cotización: por cada workflow, sus pasos desde el inicio, las
        /// transiciones y las tareas de las definiciones del paquete y de los productos y planes
        /// escogidos, con los parámetros de esas tareas como identificadores por alcance (global,
        /// individual y grupal por agrupación). Cada workflow empieza en el paso al que lleva el
        /// inicio.
        /// </summary>
        public ProcesoInfo GetDefinicionParametros(string nombreProceso, int clienteId, int paqueteId, List<int> productoIds, List<int> planIds, List<int> workflowIds)
        {
            // Workflows starts empty, and one WorkflowsInfo is added per requested workflow, in
            // the order of workflowIds.
            var procesoInfo = new ProcesoInfo(nombreProceso, clienteId, paqueteId, workflowIds, productoIds, planIds) { Workflows = [] };
            foreach (var workflowId in workflowIds)
            {
                // Keeps only task–step links where the step and the task's process definition both
                // belong to this workflow. The definition must also be the package's own, a
                // product-level one (PlanId null) of a chosen product, or one of a chosen plan. ??
                // 0 keeps null ids from matching.
                var tareasPasos = _valvitoDbContext.TareaPaso
                    .Where(x => x.Paso.WorkflowId == workflowId && x.DefinicionTarea.DefinicionProceso.WorkflowId == workflowId)
                    .Where(x => x.DefinicionTarea.DefinicionProceso.Definicion.PaqueteId == paqueteId
                        || (x.DefinicionTarea.DefinicionProceso.Definicion.PlanId == null && productoIds.Contains(x.DefinicionTarea.DefinicionProceso.Definicion.ProductoId ?? 0))
                        || planIds.Contains(x.DefinicionTarea.DefinicionProceso.Definicion.PlanId ?? 0))
                    .Select(x => new { x.PasoId, x.DefinicionTareaId, x.DefinicionTarea.Nombre })
                    .ToList();
                // Task ids appear once even when a task is linked to several steps; these ids
                // drive the parameter query below.
                var tareaIds = tareasPasos.Select(x => x.DefinicionTareaId).Distinct().ToList();

                // After ordering, each step keeps one PasoInfo with the ids of its selected tasks.
                // Every row with a destination becomes a transition, so a decision step adds one
                // transition per branch; rows with destination 0 add none.
                var pasosWorkflow = OrdenarTareasPasos(GetPasosWorkflow(workflowId));
                var pasos = pasosWorkflow.DistinctBy(x => x.RecordId)
                    .Select(x => new PasoInfo(x.RecordId, x.Paso, x.TipoPaso) { TareaIds = [.. tareasPasos.Where(t => t.PasoId == x.RecordId).Select(t => t.DefinicionTareaId)] })
                    .ToList();
                var transiciones = pasosWorkflow.Where(x => x.DestinoId > 0).Select(x => new PasoTransicionInfo(x.RecordId, x.DestinoId)).ToList();

                // Una fila por parámetro, paso de su tarea y valor de su lista
                var parametros = (from dpa in _valvitoDbContext.DefinicionParametro
                                  join tpa in _valvitoDbContext.TareaPaso on dpa.DefinicionTareaId equals tpa.DefinicionTareaId
                                  where tareaIds.Contains(dpa.DefinicionTareaId) && tpa.Paso.WorkflowId == workflowId
                                      && (dpa.PlanAmparoId == null || planIds.Contains(dpa.PlanAmparo.PlanId))
                                  from pva in _valvitoDbContext.ParametroValor.Where(v => v.ParametroListaId == dpa.ParametroListaId).DefaultIfEmpty()
                                  select new TareaParametroInfo
                                  {
                                      // A parameter of a task linked to two steps, whose list has
                                      // three values, produces 2 × 3 = 6 rows. A parameter without
                                      // a list produces one row per step, with null ParametroLista
                                      // and ParametroValor from the left join. Parameters tied to
                                      // a plan–amparo pair are kept only if the plan was chosen;
                                      // parameters tied to no pair always pass.
                                      Identificador = dpa.Identificador,
                                      DefinicionParametro = dpa.Nombre,
                                      Descripcion = dpa.Descripcion,
                                      Tipo = (Modelos.Tipo)dpa.TipoId,
                                      Alcance = (TipoAlcance)dpa.AlcanceTipoId,
                                      PasoId = tpa.PasoId,
                                      TipoPaso = (Models.TipoPaso)tpa.Paso.TipoPasoId,
                                      DefinicionTareaId = dpa.DefinicionTareaId,
                                      DefinicionParametroId = dpa.DefinicionParametroId,
                                      Entrada = dpa.Entrada,
                                      Salida = dpa.Salida,
                                      Captura = dpa.Captura,
                                      Presentacion = dpa.Presentacion,
                                      Posicion = dpa.Posicion,
                                      Consolidacion = (Consolidacion)dpa.ConsolidacionTipoId,
                                      Formato = dpa.Formato,
                                      RegexValidacion = dpa.RegexValidacion,
                                      DefinicionAgrupacionId = dpa.DefinicionAgrupacionId,
                                      DefinicionAgrupacion = dpa.DefinicionAgrupacion.Identificador,
                                      DefinicionAgrupacionIdDestino = dpa.DefinicionAgrupacionIdDestino,
                                      DefinicionAgrupacionDestino = dpa.DefinicionAgrupacionIdDestinoNavigation.Identificador,
                                      ParametroLista = pva == null ? null : (int?)pva.ParametroListaId,
                                      ParametroValor = pva.Valor
                                  }).ToList();

                // Global and individual parameters each go into a single identifier list for the
                // workflow.
                var globales = new ListaIdentificadoresInfo();
                var individuales = new ListaIdentificadoresInfo();
                LlenarIdentificadores([.. parametros.Where(x => x.Alcance == TipoAlcance.Global)], globales, TipoAlcance.Global);
                LlenarIdentificadores([.. parametros.Where(x => x.Alcance == TipoAlcance.Individual)], individuales, TipoAlcance.Individual);
                var grupales = new Dictionary<GrupoInfo, ListaIdentificadoresInfo>();
                // Group-scope parameters without a grouping id are left out. The others are split
                // by grouping id, in ascending id order. Find loads each grouping to build the
                // GrupoInfo key with its identifier and name.
                foreach (var grupo in parametros.Where(x => x.Alcance == TipoAlcance.Grupal && x.DefinicionAgrupacionId != null).GroupBy(x => x.DefinicionAgrupacionId.Value).OrderBy(x => x.Key))
                {
                    var agrupacion = _valvitoDbContext.DefinicionAgrupacion.Find(grupo.Key);
                    var identificadores = new ListaIdentificadoresInfo();
                    LlenarIdentificadores([.. grupo], identificadores, TipoAlcance.Grupal);
                    grupales.Add(new GrupoInfo(agrupacion.DefinicionAgrupacionId, agrupacion.Identificador, agrupacion.Nombre), identificadores);
                }

                // Tasks are listed once each, in the order of their first link. PasoId is the
                // destination of the transition leaving the first ordered step. If the ordered
                // steps are 10 (start), 11, 12 and there is a transition 10→11, the workflow
                // starts at 11. It is 0 when there are no steps or no such transition.
                var tareas = tareasPasos.DistinctBy(x => x.DefinicionTareaId).Select(x => new TareasPasosInfo(x.DefinicionTareaId, x.Nombre)).ToList();
                procesoInfo.Workflows.Add(new WorkflowsInfo(workflowId, tareas, pasos, transiciones, globales, individuales, grupales)
                {
                    PasoId = transiciones.FirstOrDefault(x => x.PasoId == pasos.FirstOrDefault()?.PasoId)?.DestinoId ?? 0
                });
            }

            return procesoInfo;
        }
        #endregion

        #region Tablas de referencia

        /// <summary>
        /// Builds a CREATE TABLE statement in schema referencia2. The table name and each column
        /// name are passed through RemoveSpecialCharacteres. A cleaned name T gets an identity key
        /// column IdT and the constraint pk_T. Each row becomes a column typed from TipoColumna;
        /// rows of any other type get no column.
        /// </summary>
        public void CrearTablaReferencia(string nombre, List<FilaTabla> data)
        {
            // Crear la tabla
            List<string> columns = [];
            var tableName = nombre.RemoveSpecialCharacteres();
            var primaryField = "Id" + tableName;
            string field = "[" + primaryField + "] [INT] IDENTITY(1, 1) NOT NULL";
            columns.Add(field);

            var constraint = $"CONSTRAINT [pk_{tableName}] PRIMARY KEY ([{primaryField}])";

            foreach (var fila in data)
            {
                var type = string.Empty;
                var omitField = false;
                switch (fila.TipoColumna)
                {
                    case TipoColumna.Entero: type = "[INT]"; break;
                    case TipoColumna.Flotante: type = "[FLOAT]"; break;
                    // Longitud -1 maps to VARCHAR(MAX); a length of 50 gives [VARCHAR] (50).
                    case TipoColumna.Texto: type = $"[VARCHAR] ({(fila.Longitud == -1 ? "MAX" : $"{fila.Longitud}")})"; break;
                    case TipoColumna.Fecha: type = "[DATETIME]"; break;
                    default: omitField = true; break;
                }

                if (!omitField)
                {
                    // PermitirNulos true writes "NULL" and false writes "NOT NULL"; there is no
                    // default value or other constraint.
                    field = $"[{fila.Nombre.RemoveSpecialCharacteres()}] {type} {(fila.PermitirNulos ? "" : "NOT ")}NULL";
                    columns.Add(field);
                }
            }

            if (!string.IsNullOrEmpty(constraint))
            {
                columns.Add(constraint);
            }
            else
            {
                throw new Exception("No se ha definido ningún campo de tipo llave");
            }

            // The key column comes first, then the data columns, with the primary key constraint
            // last; entries are separated by a comma and a line break.
            var query = $@"CREATE TABLE [referencia2].[{tableName}]
(
    {string.Join(", \r\n    ", columns)}
)";

            // The DDL runs outside EF before any metadata is written. If creating the table fails,
            // nothing is registered; if registering fails later, the table stays in place.
            // CrearRegistrosFuenteReferencia receives the full data list, including rows that got
            // no column.
            var connectionString = _configuration.GetConnectionString("DefaultConnection");
            DbHelper.ExecuteSQL(query, connectionString);

            // Crear los schemas en tablas de referencia
            CrearRegistrosFuenteReferencia(nombre, tableName, primaryField, data);
        }

        /// <summary>
        /// The three saves must run in this order, because each insert needs the key generated by
        /// the one before it. FuenteDatosId is needed for ConfiguracionBD, and ConfiguracionBDId
        /// for every column. The source takes the cleaned table name, while ConfiguracionBD.Nombre
        /// keeps the name as typed. Add, edit, delete and duplicate-removal permissions are all
        /// switched on, and LlaveTabla names the identity column.
        /// </summary>
        private void CrearRegistrosFuenteReferencia(string nombre, string nombreTabla, string nombreLlave, List<FilaTabla> data)
        {
            var fuenteDatos = new TablasReferencia.Models.POCO.FuenteDatos()
            {
                Nombre = nombreTabla,
            };
            _tablasReferenciaDbContext.FuenteDatos.Add(fuenteDatos);
            _tablasReferenciaDbContext.SaveChanges();

            var configuracion = new TablasReferencia.Models.POCO.ConfiguracionBD
            {
                FuenteDatosId = fuenteDatos.FuenteDatosId,
                Nombre = nombre,
                NombreTabla = nombreTabla,
                PermisoAdicion = true,
                PermisoModificar = true,
                PermisoEliminar = true,
                EliminacionDuplicado = true,
                LlaveTabla = nombreLlave
            };
            _tablasReferenciaDbContext.ConfiguracionBD.Add(configuracion);
            _tablasReferenciaDbContext.SaveChanges();

            // Positions start at 1: the pre-increment gives 1, 2, 3 in the order of data.
            // NombreCampoBD is cleaned the same way as in the DDL, so it matches the real column
            // name.
            var posicion = 0;
            foreach (var fila in data)
            {
                var configuracionColumna = new TablasReferencia.Models.POCO.ConfiguracionColumna
                {
                    ConfiguracionBDId = configuracion.ConfiguracionBDId,
                    Posicion = ++posicion,
                    Nombre = fila.Nombre,
                    NombreCampoBD = fila.Nombre.RemoveSpecialCharacteres(),
                    Descripcion = fila.Descripcion,
                    TipoColumnaId = (int)fila.TipoColumna
                };
                _tablasReferenciaDbContext.ConfiguracionColumna.Add(configuracionColumna);
            }

            _tablasReferenciaDbContext.SaveChanges();
        }

        #endregion

        /// <summary>
        /// Plans of one product, sorted by name and tagged Entity.Plan; an unknown product gives an
        /// empty list.
        /// </summary>
        public List<EntityInfo> GetPlanes(int productoId)
        {
            return [.. _valvitoDbContext.Plan.Where(x => x.ProductoId == productoId)
                .OrderBy(x => x.Nombre)
                .Select(x => new EntityInfo(x.PlanId, x.Nombre, Entity.Plan))];
        }

        /// <summary>
        /// Writes the process as JSON to Procesos/&lt;guid&gt;.json, and as a .gz copy when
        /// CompressFile is set. Each setting defaults to true when it is absent. The static lock
        /// serializes writes across all instances, because the file names depend only on the guid.
        /// A failed write is logged and rethrown, so the caller can tell the user.
        /// </summary>
        public void GuardarProceso(ProcesoInfo procesoInfo)
        {
            // EnterScope takes the lock, and disposing the scope at the end of the method releases
            // it, including when an exception is rethrown.
            using var lockScope = _lockObject.EnterScope();
            // GetValue returns the given default of true when a key is missing.
            var guardarProceso = _configuration.GetValue<bool>("GuardarProceso", true);
            var writeIndented = _configuration.GetValue<bool>("WriteIndented", true);
            var compressFile = _configuration.GetValue<bool>("CompressFile", true);

            if (_logger.IsEnabled(LogLevel.Information))
            {
                _logger.LogInformation("guardarProceso={GuardarProceso}; writeIndented={WriteIndented}; compressFile={CompressFile}",
                    guardarProceso, writeIndented, compressFile);
            }

            if (guardarProceso)
            {
                var fileName = string.Empty;
                try
                {
                    var content = System.Text.Json.JsonSerializer.Serialize(procesoInfo, KernelHelper.SerializerOptionsNotNulls);

                    if (content is not null)
                    {
                        // GetRutaArchivosProcesos creates the folder when needed. WriteAllText
                        // replaces any earlier file for the same guid.
                        fileName = GetRutaArchivosProcesos(procesoInfo.Guid, out var path);

                        _logger.LogInformation("Guardando proceso en {fileName}", fileName);
                        File.WriteAllText(fileName, content);
                        // The .gz copy is written next to the JSON file, and the JSON file is
                        // kept.
                        if (compressFile) CompressFile(fileName);
                    }
                    else
                    {
                        _logger.LogError("No se pudo serializar en objeto ProcesoInfo");
                    }
                }
                catch (Exception ex)
                {
                    // fileName is still empty in this log if the failure happened during
                    // serialization, before the path was resolved.
                    _logger.LogError(ex, "Error en GuardarSlip para {fileName}", fileName);
                    throw;
                }
            }
        }

        /// <summary>
        /// A missing file is only logged. Hidden files and files that already end in .gz are
        /// skipped without a message, so a second call on the output does not produce a .gz.gz.
        /// File.Create replaces any .gz that already exists.
        /// </summary>
        public void CompressFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                _logger.LogInformation("CompressFile: El archivo {FileName} no existe", fileName);
                return;
            }

            var stopwatch = NEStopwatch.StartNew();

            var origFileInfo = new FileInfo(fileName);
            using var fileToCompress = origFileInfo.OpenRead();

            if ((File.GetAttributes(origFileInfo.FullName) & FileAttributes.Hidden) != FileAttributes.Hidden &&
                origFileInfo.Extension != ".gz")
            {
                using (var compressedFileStream = File.Create(origFileInfo.FullName + ".gz"))
                using (var compressionStream = new GZipStream(compressedFileStream, CompressionMode.Compress))
                {
                    // The source stream is closed right after the copy; the using at the top of
                    // the method disposes it again at the end.
                    fileToCompress.CopyTo(compressionStream);
                    fileToCompress.Close();
                }
                // The compressed file's size is read only after the GZipStream has been disposed,
                // so the logged length includes the final flushed block.
                var zipFileInfo = new FileInfo($"{origFileInfo.DirectoryName}{Path.DirectorySeparatorChar}{origFileInfo.Name}.gz");

                _logger.LogInformation(
                    "Compressed {FileName} from {OriginalLength} to {CompressedLength} bytes in {Elapsed}.",
                    origFileInfo.Name,
                    origFileInfo.Length,
                    zipFileInfo.Length,
                    stopwatch);
            }
        }

        /// <summary>
        /// Strips only the last extension, so a.json.gz is decompressed to a.json, replacing any
        /// file with that name. The .gz file is left in place.
        /// </summary>
        public void DecompressFile(string zipFileName)
        {
            var zipFileInfo = new FileInfo(zipFileName);
            using var originalFileStream = zipFileInfo.OpenRead();
            var currentFileName = zipFileInfo.FullName;
            var newFileName = currentFileName[..^zipFileInfo.Extension.Length];
            using var decompressedFileStream = File.Create(newFileName);
            using var decompressionStream = new GZipStream(originalFileStream, CompressionMode.Decompress);
            decompressionStream.CopyTo(decompressedFileStream);
            _logger.LogInformation("Decompressed: {FileName}", zipFileInfo.Name);
        }

        private static readonly System.Threading.Lock _lockObject = new();

        public List<ComboInfo> GetFuentes()
        {
            // AsNoTracking keeps these read-only combo lists out of the context's change tracker.
            return _tablasReferenciaDbContext.FuenteDatos
                .OrderBy(x => x.Nombre).Select(x => new ComboInfo(x.FuenteDatosId, x.Nombre))
                .AsNoTracking()
                .ToList();
        }

        public List<ComboInfo> GetTablasReferencia(int fuenteId)
        {
            // Lists the configurations of one data source by name; an unknown source gives an
            // empty list.
            return _tablasReferenciaDbContext.ConfiguracionBD
                .Where(x => x.FuenteDatosId == fuenteId).OrderBy(x => x.Nombre)
                .Select(x => new ComboInfo(x.ConfiguracionBDId, x.Nombre))
                .AsNoTracking()
                .ToList();
        }

        /// <summary>
        /// Cargues de archivos, del más reciente al más antiguo, con el estado y el avance de su
        /// proceso.
        /// </summary>
        public List<Pages.TablasReferencia.CargueArchivo> GetCargueArchivos()
        {
            // A file appears only if it has a Cargue process whose Relacion1 holds its ArchivoId,
            // because this is an inner join. The int? cast matches the nullable Relacion1. The
            // stored percentage goes through GetPorcentaje.
            return [.. (from archivo in _tablasReferenciaDbContext.Archivo
                        join proceso in _tablasReferenciaDbContext.Proceso on (int?)archivo.ArchivoId equals proceso.Relacion1
                        where proceso.ProcesoTipoId == (int)ProcesoTipo.Cargue
                        orderby proceso.FechaInicio descending
                        select new { archivo.ConfiguracionBD.Nombre, Archivo = archivo.Nombre, archivo.FechaCargue, Estado = proceso.ProcesoEstado.Nombre, proceso.ProcesoEstadoId, proceso.Porcentaje })
                .AsEnumerable()
                .Select(x => new Pages.TablasReferencia.CargueArchivo(x.Nombre, x.Archivo, x.FechaCargue, x.Estado, (ProcesoEstado)x.ProcesoEstadoId,
                    GetPorcentaje(x.Porcentaje, (ProcesoEstado)x.ProcesoEstadoId)))];
        }

        /// <summary>
        /// First phase of a load. The files must already be in the uploads folder. For each file
        /// that exists and resolves inside that folder, an Archivo row and then a Pendiente Cargue
        /// process pointing to it are inserted. Each insert is saved at once, because the process
        /// needs the new ArchivoId. A skipped file adds to neither list, so archivoIds and
        /// procesoIds stay aligned by index. When canceled, the folder is emptied and nothing is
        /// recorded.
        /// </summary>
        public void CargueArchivos(int configuracionBDId, List<Pages.TablasReferencia.ArchivoInfo> archivos, bool canceled, out List<int> archivoIds, out List<long> procesoIds)
        {
            archivoIds = [];
            procesoIds = [];
            var uploads = Path.Combine(_hostingEnvironment.ContentRootPath, "Uploads");
            // An "Uploads" setting replaces the default folder under the content root.
            uploads = _configuration.GetValue("Uploads", uploads)!;
            if (!canceled)
            {
                if (!Directory.Exists(uploads)) Directory.CreateDirectory(uploads);

                foreach (var file in archivos)
                {
                    _logger.LogTrace("Creando registros para el archivo {file}", file.Name);
                    var filePath = Path.Combine(uploads, file.Name);

                    // Rejects names that resolve outside the uploads folder, such as a name with
                    // ..\ segments.
                    if (EstaDentroDeCarpeta(uploads, filePath) && File.Exists(filePath))
                    {
                        var archivoDb = new TablasReferencia.Models.POCO.Archivo
                        {
                            ConfiguracionBDId = configuracionBDId,
                            Nombre = file.Name,
                            FechaCargue = DateTime.Now
                        };
                        _tablasReferenciaDbContext.Archivo.Add(archivoDb);
                        
                        _tablasReferenciaDbContext.SaveChanges();
                        archivoIds.Add(archivoDb.ArchivoId);

                        TablasReferencia.Models.POCO.Proceso procesoDb = new()
                        {
                            ProcesoEstadoId = (int)ProcesoEstado.Pendiente,
                            ProcesoTipoId = (int)ProcesoTipo.Cargue,
                            FechaInicio = DateTime.Now,
                            Relacion1 = archivoDb.ArchivoId
                        };
                        _tablasReferenciaDbContext.Proceso.Add(procesoDb);

                        _tablasReferenciaDbContext.SaveChanges();
                        procesoIds.Add(procesoDb.ProcesoId);
                    }
                }
            }
            else
            {
                KernelHelper.DeleteDirectoryContent(uploads);
            }
        }

        /// <summary>
        /// Packages are cloned through producto.spPaqueteClonar and products through
        /// producto.spProductoClonar. Any other entity returns false without touching the
        /// database. The command timeout of 0 lets the clone run with no time limit.
        /// </summary>
        public bool CopiarEntity(Entity entity, int recordId, string nombre, string descripcion)
        {
            const string PAQUETE = "spPaqueteClonar";
            var spName = "";
            switch (entity)
            {
                case Entity.Paquete:
                    spName = PAQUETE;
                    break;
                case Entity.Producto:
                    spName = "spProductoClonar";
                    break;
            }
            if (string.IsNullOrEmpty(spName)) return false;

            var connectionString = _configuration.GetConnectionString("DefaultConnection");
            using var connection = new SqlConnection(connectionString);
            using var command = new SqlCommand($"producto.{spName}", connection);
            command.CommandTimeout = 0;
            command.CommandType = CommandType.StoredProcedure;
            // Parameter names come from the enum name: Entity.Paquete gives @Paquete and
            // @nuevoPaquete, which the procedure must declare.
            command.Parameters.Add($"@{entity}", SqlDbType.Int).Value = recordId;
            command.Parameters.Add("@nuevoNombre", SqlDbType.NVarChar).Value = nombre;
            command.Parameters.Add("@nuevaDescripcion", SqlDbType.NVarChar).Value = descripcion;
            var parNuevo = new SqlParameter()
            {
                ParameterName = $"@nuevo{entity}",
                SqlDbType = SqlDbType.Int,
                Direction = ParameterDirection.Output
            };
            command.Parameters.Add(parNuevo);

            // Returns true after CSql.Execute returns.
            CSql.Execute(command);
            return true;
        }

        /// <summary>
        /// Second phase of a load. archivos must list the files in the same order and with the same
        /// checks as in CargueArchivos, because index selects the matching entries of archivoIds
        /// and procesoIds. Each file gets its own connection and command, disposed at the end of
        /// its iteration. The uploads folder is emptied in the finally block, whatever the outcome.
        /// </summary>
        public void EjecuteCargueArchivos(int configuracionBDId, List<Pages.TablasReferencia.ArchivoInfo> archivos, bool borrarAntiguos, List<int> archivoIds, List<long> procesoIds)
        {
            var uploads = Path.Combine(_hostingEnvironment.ContentRootPath, "Uploads");
            uploads = _configuration.GetValue("Uploads", uploads)!;
            var index = 0;
            try
            {
                foreach (var file in archivos)
                {
                    using var miConexion = new SqlConnection(_configuration.GetConnectionString("DefaultConnection"));
                    using var miComando = new SqlCommand("referencia.spCargueArchivo", miConexion);
                    miComando.CommandTimeout = 0;
                    var filePath = Path.Combine(uploads, file.Name);

                    if (EstaDentroDeCarpeta(uploads, filePath) && File.Exists(filePath))
                    {
                        // The whole file is read into memory and deleted before the procedure
                        // runs, so a failed load cannot be retried from the same file.
                        var content = File.ReadAllText(filePath);

                        // Eliminar el archivo una vez leído
                        File.Delete(filePath);

                        miComando.CommandType = CommandType.StoredProcedure;
                        miComando.Parameters.Add("@archivoId", SqlDbType.Int).Value = archivoIds[index];
                        miComando.Parameters.Add("@procesoId", SqlDbType.BigInt).Value = procesoIds[index];
                        miComando.Parameters.Add("@configuracionId", SqlDbType.Int).Value = configuracionBDId;
                        miComando.Parameters.Add("@nombreArchivoLog", SqlDbType.VarChar).Value = string.Empty;
                        miComando.Parameters.Add("@csv", SqlDbType.VarChar).Value = content;
                        miComando.Parameters.Add("@rutaLog", SqlDbType.VarChar).Value = string.Empty;
                        miComando.Parameters.Add("@periodoInicio", SqlDbType.DateTime).Value = DateTime.Now;
                        miComando.Parameters.Add("@periodoFin", SqlDbType.DateTime).Value = new DateTime(2999, 12, 31);
                        // The caller's flag applies to the first file that loads successfully;
                        // after that it is switched off.
                        miComando.Parameters.Add("@borrar", SqlDbType.Bit).Value = borrarAntiguos;
                        try
                        {
                            CSql.Execute(miComando);
                            // Only the first file loaded empties the table; the next ones add to it.
                            borrarAntiguos = false;
                        }
                        catch (Exception ex)
                        {
                            // The file ends in Error and the next files are still loaded.
                            MarqueError(ex);
                        }
                        // A skipped file got no ids in CargueArchivos, so only a loaded file
                        // advances the index.
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions outside the per-file try, such as a failed read or delete, are also
                // recorded against the process at the current index. The rest of the files are not
                // loaded.
                MarqueError(ex);
            }
            finally
            {
                _logger.LogTrace("Eliminando archivos de {path}", uploads);
                KernelHelper.DeleteDirectoryContent(uploads);
            }

            // The process at the current index is marked as Error.
            void MarqueError(Exception ex)
            {
                _logger.LogError(ex, "Error en CargueArchivos");

                var procesoDb = _tablasReferenciaDbContext.Proceso.FirstOrDefault(x => x.ProcesoId == procesoIds[index]);
                procesoDb.ProcesoEstadoId = (int)ProcesoEstado.Error;
                // The message is cut to its first 254 characters: a 300-character message keeps
                // 254, and a 40-character message is kept whole.
                procesoDb.Descripcion = ex.Message[..Math.Min(ex.Message.Length, 254)];

                _tablasReferenciaDbContext.Proceso.Update(procesoDb);
                _tablasReferenciaDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// The appended separator stops a sibling folder from matching by prefix. With base
        /// C:\app\Uploads\, the path C:\app\Uploads2\a.csv is rejected, and so is
        /// C:\app\Uploads\..\a.csv, which resolves to C:\app\a.csv. The comparison ignores case.
        /// </summary>
        private static bool EstaDentroDeCarpeta(string carpeta, string filePath)
        {
            var basePath = Path.GetFullPath(carpeta);
            if (!Path.EndsInDirectorySeparator(basePath)) basePath += Path.DirectorySeparatorChar;
            return Path.GetFullPath(filePath).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        private static int GetPorcentaje(int? porcentaje, ProcesoEstado estado)
        {
            // A stored percentage always wins. Otherwise finished states (completed, error,
            // completed with errors, cancelled) report 100, and any other state, such as
            // Pendiente, reports 0.
            return porcentaje ?? (estado
                is ProcesoEstado.Completado
                or ProcesoEstado.Error
                or ProcesoEstado.CompletadoConErrores
                or ProcesoEstado.Cancelado
                    ? 100
                    : 0);
        }

        public string GetRutaArchivosProcesos(string guid, out string procesosPath)
        {
            // A "Procesos" setting replaces the default folder under the content root. The folder
            // is created if missing, and the result is that folder joined with guid.json.
            procesosPath = Path.Combine(_hostingEnvironment.ContentRootPath, "Procesos");
            procesosPath = _configuration.GetValue("Procesos", procesosPath)!;
            if (!Directory.Exists(procesosPath)) Directory.CreateDirectory(procesosPath);
            return Path.Combine(procesosPath, guid + ".json");
        }

        /// <summary>
        /// Turns the flat parameter rows of one scope into a tree: identifier, then step, then
        /// task, then parameter. Identifiers are sorted by name; steps and tasks keep the order in
        /// which they first appear. Each node is added to its parent before it is filled, which
        /// works because the child lists are shared by reference. The identifier's type is taken
        /// from its first row. A null target list is only logged.
        /// </summary>
        private void LlenarIdentificadores(List<TareaParametroInfo> alcanceItem, ListaIdentificadoresInfo identificadoresInfos, TipoAlcance alcance)
        {
            if (identificadoresInfos is null)
            {
                _logger.LogWarning("Error en LlenarIdentificadores con alcance {alcance}", alcance);
                return;
            }

            var identificadores = alcanceItem
                .GroupBy(x => x.Identificador)
                .OrderBy(x => x.Key);
            foreach (var identificador in identificadores)
            {
                var identificadorFirst = identificador.FirstOrDefault();
                var pasoInfoList = new List<PasosInfo>();
                var identificadoresInfo = new IdentificadoresInfo(identificadorFirst.Identificador, identificadorFirst.Tipo, pasoInfoList);
                identificadoresInfos.Add(identificadoresInfo);

                var pasos = identificador.GroupBy(x => x.PasoId);
                foreach (var paso in pasos)
                {
                    var pasoFirst = paso.FirstOrDefault();
                    var tareaInfoList = new List<TareasInfo>();
                    var pasoInfo = new PasosInfo(pasoFirst.PasoId, pasoFirst.TipoPaso, tareaInfoList);
                    pasoInfoList.Add(pasoInfo);

                    var tareas = paso.GroupBy(x => x.DefinicionTareaId);
                    foreach (var tarea in tareas)
                    {
                        var tareaFirst = tarea.FirstOrDefault();
                        var parametroInfoList = new List<ParametroInfo>();
                        tareaInfoList.Add(new TareasInfo(tareaFirst.DefinicionTareaId, parametroInfoList));

                        // Cargar los datos de ParametroLista
                        var parametroListaList = tarea.Where(x => x.ParametroLista is not null).GroupBy(x => x.ParametroLista);
                        // The join in GetDefinicionParametros repeats a parameter once per list
                        // value; DistinctBy collapses those copies so each parameter gets one
                        // ParametroInfo.
                        var parametroList = tarea.DistinctBy(x => x.DefinicionParametroId).GroupBy(x => x.DefinicionParametroId);
                        foreach (var parametro in parametroList)
                        {
                            var parametroFirst = parametro.FirstOrDefault();
                            // ParametroValores holds the values of the parameter's list, sorted
                            // ascending, or null when it has no list. Every ParametroInfo also
                            // receives the Valores of its identifier's IdentificadoresInfo.
                            var parametroListaInfo = parametroListaList.FirstOrDefault(x => x.Key == parametroFirst.ParametroLista);
                            var valoresList = parametroListaInfo?.Select(x => x.ParametroValor).OrderBy(x => x).ToList();
                            ParametroInfo parametroInfo = new(parametroFirst!, identificadoresInfo.Valores)
                            {
                                ParametroValores = valoresList
                            };
                            parametroInfoList.Add(parametroInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets Orden on every row, changing the input rows in place, and returns them sorted. The
        /// main path starts at the start step and follows the first outgoing row of each step, with
        /// orders 0, 1000, 2000 and so on. Each extra branch is then inserted right after its
        /// branching step, with order one above it. Example: rows 1→2, 2→3, 2→4, 3→5, 4→5 and 5→0
        /// give 1:0, 2:1000, 3:2000, 5:3000. Step 4 then gets 1001 and sorts between 2 and 3.
        /// </summary>
        private List<TareaPasoInfo> OrdenarTareasPasos(List<TareaPasoInfo> tareasPasos)
        {
            // Ordenar los pasos (Óvalos)
            var stopwatch = NEStopwatch.StartNew();
            int orden = -1;
            List<PasoOrden> pasosOrdenList = null;
            if (tareasPasos?.Count > 0)
            {
                // destinosAll finds a step's rows by step id. destinoDups holds the steps with
                // more than one outgoing row, which are the branching points handled after the
                // main path.
                var destinosAll = tareasPasos.GroupBy(x => x.RecordId).ToList();
                var destinoDups = tareasPasos.GroupBy(x => x.RecordId).Where(x => x.Count() > 1).ToList();

                stopwatch = NEStopwatch.StartNew();

                // The start is the first row whose step type is Inicio or that has no incoming
                // transition.
                var tareaPasoInfoAux = tareasPasos.FirstOrDefault(t => t.TipoPaso == Models.TipoPaso.Inicio || t.OrigenId == 0);
                pasosOrdenList = [
                    new PasoOrden((++orden) * 1000, tareaPasoInfoAux.RecordId),
                        new PasoOrden((++orden) * 1000, tareaPasoInfoAux.DestinoId)
                ];
                do
                {
                    var destino = destinosAll.FirstOrDefault(x => x.Key == tareaPasoInfoAux.DestinoId);
                    tareaPasoInfoAux = destino?.FirstOrDefault();

                    // Each step on the path adds its destination with the next multiple of 1000.
                    // The walk stops after the step whose destination is 0, so the list also holds
                    // an entry for step 0.
                    pasosOrdenList.Add(new PasoOrden((++orden) * 1000, tareaPasoInfoAux?.DestinoId ?? 0));
                }
                while (tareaPasoInfoAux?.DestinoId > 0);

                foreach (var destinos in destinoDups)
                {
                    foreach (var destino in destinos.Skip(1))
                    {
                        // Each extra destination after the first is walked until it reaches a step
                        // that is already placed, such as the one where the branches meet. Every
                        // new step is inserted right after the previous one.
                        TareaPasoInfo tareaPasoInfoAux2 = tareasPasos.FirstOrDefault(x => x.RecordId == destino.DestinoId);
                        var index = pasosOrdenList.FindIndex(x => x.RecordId == destino.RecordId);
                        if (index >= 0)
                        {
                            // Ordenar el segundo destino y varios pasos más
                            do
                            {
                                if (tareaPasoInfoAux2 == null ||
                                    pasosOrdenList.Any(x => x.RecordId == tareaPasoInfoAux2.RecordId))
                                {
                                    break;
                                }

                                orden = pasosOrdenList[index].Orden + 1;
                                pasosOrdenList.Insert(index + 1, new PasoOrden(orden, tareaPasoInfoAux2?.RecordId ?? 0));

                                tareaPasoInfoAux2 = tareasPasos.FirstOrDefault(x => x.RecordId == tareaPasoInfoAux2.DestinoId);
                                index++;
                            }
                            // The branch's last step (destination 0) is placed too; the next pass
                            // then finds no step and stops.
                            while (tareaPasoInfoAux2 != null);
                        }
                    }
                }

                _logger.LogTrace("GetPasosInfo.PasosOrden con {Count} registros tomó {Elapsed}", pasosOrdenList.Count, stopwatch);
            }

            // Crear la lista de pasos
            orden = 0;
            // Rows whose step was never placed get an error log and the orders 1000, 2000 and so
            // on in the order they are met. The final OrderBy is stable, so a step's rows keep
            // their order and the first outgoing row stays first.
            foreach (var tareaPaso in tareasPasos)
            {
                var pasosOrden = pasosOrdenList?.FirstOrDefault(x => x.RecordId == tareaPaso.RecordId);

                if (pasosOrden == null)
                {
                    _logger.LogError("No se encontró el paso para la tareaPaso {tareaPaso}", tareaPaso);
                }

                tareaPaso.Orden = pasosOrden?.Orden ?? (++orden) * 1000;
            }

            return [.. tareasPasos.OrderBy(x => x.Orden)];
        }

        /// <summary>
        /// Pairs a step id with its computed order; a list of these is the working state of
        /// OrdenarTareasPasos.
        /// </summary>
        private record PasoOrden(int Orden, int RecordId);

        /// <summary>
        /// Links a package and one of its products with both names; GetProductosPlanes uses it to
        /// hold the product query before adding plans.
        /// </summary>
        private record DatoGenerico(int PaqueteId, string NombrePaquete, int ProductoId, string NombreProducto);

        /// <summary>
        /// One flat row per parameter, with its task, scope and grouping names. GetTareaProcesos
        /// loads these once and groups them in memory by task and scope.
        /// </summary>
        private record TareaProcesoAux(int? DefinicionAgrupacionId, int TareaId, string Tarea, int DefinicionParametroId, string? Parametro, string DescripcionParametro,
            bool Entrada, bool Salida, string Identificador, int AlcanceTipoId, string Alcance, string NombreAlcance, Modelos.Tipo Tipo, bool? Captura, bool Presentacion,
            int Posicion, Consolidacion Consolidacion, string Formato, int? ParametroListaId, string? RegexValidacion);
    }
}
