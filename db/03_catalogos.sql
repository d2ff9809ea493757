-- Filas de catálogo. Los ids que el código convierte a sus enumeraciones siguen el orden de esas
-- enumeraciones, desde 1 (0 es Desconocido):
--   atp_alcancetipo      = Modelos.TipoAlcance      (Global 1, Grupal 2, Individual 3)
--   tip_tipo             = Modelos.Tipo             (Numerico 1 ... Mascara 6)
--   cti_consolidaciontipo = Modelos.Consolidacion   (Ninguna 1 ... CrearFila 9)
--   rti_reglatipo        = ReglaTipo  (Funcion 1, ProcedimientoLectura 2, MetodoLectura 3, SLIP 4, Validacion 5)
--   tpp_tipopaso         = TipoPaso   (Inicio 1, Fin 2, Condicional 3, Actividad 4)
--   pet_procesoestado    = ProcesoEstado (Pendiente 1, Error 2, Completado 3, CompletadoConErrores 4, Cancelado 5)
--   pti_procesotipo      = ProcesoTipo (Cargue 1)
--   tco_tipocolumna      = TipoColumna (Texto 1, Entero 2, Fecha 3, Flotante 4)

INSERT INTO producto.atp_alcancetipo (atp_id, atp_nombre, atp_descripcion) VALUES
    (1, 'Global', 'Parámetros y reglas del paquete'),
    (2, 'Grupal', 'Parámetros y reglas de un grupo'),
    (3, 'Individual', 'Parámetros y reglas de cada elemento asegurado');

INSERT INTO producto.tip_tipo (tip_id, tip_nombre, tip_descripcion) VALUES
    (1, 'Numérico', 'Número'),
    (2, 'Booleano', 'Verdadero o falso'),
    (3, 'Texto', 'Cadena de caracteres'),
    (4, 'Fecha', 'Fecha'),
    (5, 'Moneda', 'Valor en moneda'),
    (6, 'Máscara', 'Texto con máscara de captura');

INSERT INTO producto.cti_consolidaciontipo (cti_id, cti_nombre, cti_descripcion) VALUES
    (1, 'Ninguna', 'No consolida'),
    (2, 'Suma', 'Suma los valores'),
    (3, 'Conteo', 'Cuenta los valores'),
    (4, 'Máximo', 'Toma el valor máximo'),
    (5, 'Mínimo', 'Toma el valor mínimo'),
    (6, 'Agrupar por', 'Agrupa por el valor'),
    (7, 'Promedio', 'Promedia los valores'),
    (8, 'Omitir', 'No consolida ni agrupa'),
    (9, 'Crear fila', 'Crea una fila nueva en la agrupación');

INSERT INTO producto.rti_reglatipo (rti_id, rti_nombre, rti_descripcion) VALUES
    (1, 'Función', 'Regla escrita en el lenguaje de reglas'),
    (2, 'Procedimiento de lectura', 'Lee filas de un procedimiento almacenado'),
    (3, 'Método de lectura', 'Lee filas de un método .NET'),
    (4, 'SLIP', 'Muestra el slip de la cotización'),
    (5, 'Validación', 'Regla de validación');

INSERT INTO workflow.tpp_tipopaso (tpp_id, tpp_nombre, tpp_descripcion) VALUES
    (1, 'Inicio', 'Paso inicial del workflow'),
    (2, 'Fin', 'Paso final del workflow'),
    (3, 'Condicional', 'Paso que decide la transición siguiente'),
    (4, 'Actividad', 'Paso con tareas');

INSERT INTO producto.att_atributotipo (att_id, att_nombre, att_descripcion) VALUES
    (1, 'Prima', 'Valor de la prima'),
    (2, 'Tasa', 'Tasa aplicada'),
    (3, 'Límite', 'Límite asegurado'),
    (4, 'Deducible', 'Deducible');

INSERT INTO producto.uti_unidadtipo (uti_id, uti_nombre, uti_descripcion) VALUES
    (1, 'Pesos', 'Valor en pesos'),
    (2, 'Porcentaje', 'Porcentaje'),
    (3, 'SMMLV', 'Salarios mínimos mensuales legales vigentes');

INSERT INTO producto.aut_acumulaciontipo (aut_id, aut_nombre, aut_descripcion) VALUES
    (1, 'Ninguna', 'No acumula'),
    (2, 'Suma', 'Acumula sumando');

INSERT INTO producto.cca_controlcaptura (cca_id, cca_nombre, cca_descripcion) VALUES
    (1, 'Texto', 'Caja de texto'),
    (2, 'Número', 'Caja numérica'),
    (3, 'Fecha', 'Selector de fecha'),
    (4, 'Lista', 'Lista de valores'),
    (5, 'Casilla', 'Casilla de verificación');

INSERT INTO producto.prc_proceso (prc_id, prc_nombre, prc_descripcion) VALUES
    (1, 'Cotización', 'Cotización del producto'),
    (2, 'Emisión', 'Emisión de la póliza');

INSERT INTO producto.pti_polizatipo (pti_id, pti_nombre, pti_descripcion) VALUES
    (1, 'Individual', 'Póliza de un asegurado'),
    (2, 'Colectiva', 'Póliza de varios asegurados');

INSERT INTO workflow.ubi_ubicacion (ubi_id, ubi_nombre, ubi_descripcion) VALUES
    (1, 'Web', 'Portal web'),
    (2, 'Oficina', 'Oficina comercial');

INSERT INTO pet_procesoestado (pet_id, pet_nombre) VALUES
    (1, 'Pendiente'), (2, 'Error'), (3, 'Completado'), (4, 'Completado con errores'), (5, 'Cancelado');

INSERT INTO pti_procesotipo (pti_id, pti_nombre) VALUES (1, 'Cargue');

INSERT INTO referencia.tco_tipocolumna (tco_id, tco_nombre, tco_tiposql) VALUES
    (1, 'Texto', 'varchar(max)'),
    (2, 'Entero', 'int'),
    (3, 'Fecha', 'datetime'),
    (4, 'Flotante', 'float');

INSERT INTO referencia.tli_tipolimpieza (tli_id, tli_nombre) VALUES
    (1, 'Quitar espacios'), (2, 'Mayúsculas');

INSERT INTO referencia.top_tipooperacion (top_id, top_nombre) VALUES
    (1, 'Suma'), (2, 'Promedio'), (3, 'Máximo'), (4, 'Mínimo'), (5, 'Conteo');
