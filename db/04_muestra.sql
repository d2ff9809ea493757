-- Muestra: un paquete de flota con dos productos (RC contractual y extracontractual), sus planes y
-- amparos, un workflow de cinco pasos (Vehículos es condicional), tareas con parámetros globales,
-- grupales e individuales, reglas de cada tipo y una tabla de referencia (referencia2.vehiculos)
-- con su configuración. La definición del paquete vale también para el plan Plus de RC
-- extracontractual, que así se cotiza solo con la póliza y los vehículos. El plan Plus de RC
-- contractual trae en su propia definición la póliza y los vehículos (prima por pasajero); en el
-- paquete, escoger ese plan suma esas tareas a las del paquete (sus campos salen dos veces).

INSERT INTO producto.paq_paquete (paq_id, paq_nombre, paq_descripcion) VALUES
    (1, 'Flota de vehículos', 'Responsabilidad civil para flotas de transporte de pasajeros');

INSERT INTO producto.pro_producto (pro_id, pro_nombre, pro_descripcion, pro_modalidadvigenciafija, pro_requieresarlaft, pti_id) VALUES
    (1, 'RC Contractual', 'Responsabilidad civil contractual', false, true, 2),
    (2, 'RC Extracontractual', 'Responsabilidad civil extracontractual', false, true, 2);

INSERT INTO producto.ppr_paqueteproducto (ppr_id, paq_id, pro_id) VALUES (1, 1, 1), (2, 1, 2);

INSERT INTO producto.pla_plan (pla_id, pla_nombre, pla_descripcion, pro_id) VALUES
    (1, 'Básico', 'Plan básico de RC contractual', 1),
    (2, 'Plus', 'Plan plus de RC contractual', 1),
    (3, 'Básico', 'Plan básico de RC extracontractual', 2),
    (4, 'Plus', 'Plan plus de RC extracontractual', 2);

INSERT INTO producto.amp_amparo (amp_id, amp_nombre, amp_descripcion) VALUES
    (1, 'Muerte accidental', 'Muerte accidental de pasajeros'),
    (2, 'Incapacidad permanente', 'Incapacidad permanente de pasajeros'),
    (3, 'Daños a bienes de terceros', 'Daños materiales a bienes de terceros');

INSERT INTO producto.pam_planamparo (pam_id, pam_esprincipal, pla_id, amp_id) VALUES
    (1, true, 1, 1), (2, true, 2, 1), (3, false, 2, 2), (4, true, 3, 3), (5, true, 4, 3);

INSERT INTO producto.pli_parametrolista (pli_id, pli_nombre, pli_descripcion) VALUES
    (1, 'Formas de pago', 'Formas de pago de la prima');
INSERT INTO producto.pva_parametrovalor (pva_id, pva_nombre, pva_valor, pva_descripcion, pli_id) VALUES
    (1, 'Anual', 'Anual', 'Pago anual', 1),
    (2, 'Semestral', 'Semestral', 'Pago semestral', 1);

INSERT INTO workflow.rol_rol (rol_id, rol_nombre, rol_descripcion) VALUES (1, 'Asesor', 'Asesor comercial');
INSERT INTO workflow.wor_workflow (wor_id, wor_nombre, wor_descripcion) VALUES (1, 'Cotización flota', 'Cotización de una flota de vehículos');
INSERT INTO workflow.wub_workflowubicacion (wub_id, wub_nombre, wub_descripcion, wor_id) VALUES (1, 'Web', 'Cotización en el portal web', 1);
INSERT INTO workflow.upa_ubicacionpaso (upa_id, ubi_id, wub_id) VALUES (1, 1, 1);

INSERT INTO workflow.pas_paso (pas_id, pas_nombre, pas_descripcion, tpp_id, rol_id, upa_id, wor_workflowid) VALUES
    (1, 'Inicio', 'Inicio de la cotización', 1, 1, 1, 1),
    (2, 'Datos de la póliza', 'Tomador, vigencia y forma de pago', 4, 1, 1, 1),
    (3, 'Vehículos', 'Vehículos de la flota', 3, 1, 1, 1),
    (4, 'Liquidación', 'Primas por producto', 4, 1, 1, 1),
    (5, 'Fin', 'Fin de la cotización', 2, 1, 1, 1);

-- Vehículos sigue a liquidación si su regla da verdadero, y a fin si da falso.
INSERT INTO workflow.tra_transicion (tra_id, tra_nombre, tra_descripcion, tra_salida, tra_condicionresultado, pas_idinicial, pas_idfinal) VALUES
    (1, 'Iniciar', 'Inicio a datos de la póliza', false, NULL, 1, 2),
    (2, 'Continuar', 'Datos de la póliza a vehículos', false, NULL, 2, 3),
    (3, 'Liquidar', 'Vehículos a liquidación', false, true, 3, 4),
    (4, 'Terminar', 'Liquidación a fin', true, NULL, 4, 5),
    (5, 'Suscripción', 'Vehículos a fin: la flota pasa del valor asegurable', true, false, 3, 5);

INSERT INTO producto.def_definicion (def_id, paq_id, pro_id, pla_id) VALUES (1, 1, NULL, 4), (2, NULL, 1, NULL), (3, NULL, 2, NULL), (4, NULL, NULL, 2);

INSERT INTO producto.dpr_definicionproceso (dpr_id, dpr_nombre, dpr_descripcion, def_id, prc_id, wor_id) VALUES
    (1, 'Cotización flota', 'Cotización del paquete', 1, 1, 1),
    (2, 'Cotización RC contractual', 'Cotización del producto RCC', 2, 1, 1),
    (3, 'Cotización RC extracontractual', 'Cotización del producto RCE', 3, 1, 1),
    (4, 'Cotización RC contractual Plus', 'Póliza y vehículos del plan Plus de RCC', 4, 1, 1);

INSERT INTO producto.dta_definiciontarea (dta_id, dta_nombre, dta_descripcion, dpr_id) VALUES
    (1, 'Datos de la póliza', 'Captura del tomador y la vigencia', 1),
    (2, 'Vehículos', 'Captura de los vehículos', 1),
    (3, 'Liquidación RCC', 'Prima de RC contractual por agrupación', 2),
    (4, 'Liquidación RCE', 'Prima de RC extracontractual', 3),
    (5, 'Datos de la póliza RCC', 'Captura del tomador y la vigencia', 4),
    (6, 'Vehículos RCC', 'Captura de los vehículos y sus pasajeros', 4);

INSERT INTO producto.tpa_tareapaso (tpa_id, pas_id, dta_id) VALUES (1, 2, 1), (2, 3, 2), (3, 4, 3), (4, 4, 4), (5, 2, 5), (6, 3, 6);

INSERT INTO producto.dag_definicionagrupacion (dag_id, dag_nombre, dag_descripcion, dag_identificador) VALUES
    (1, 'Agrupación RC', 'Vehículos agrupados por clasificación de capacidad', 'AgrupacionRC'),
    (2, 'Agrupación RCE', 'Vehículos de RC extracontractual', 'AgrupacionRCE');

-- Parámetros: globales (tareas 1 y 5), individuales (tareas 2 y 6) y grupales (tarea 3, AgrupacionRC).
INSERT INTO producto.dpa_definicionparametro (dpa_id, dpa_nombre, dpa_descripcion, dpa_identificador, tip_id,
    dpa_entrada, dpa_salida, dpa_captura, dpa_presentacion, dpa_formato, dpa_posicion, dta_id, atp_id, cti_id, dag_id, dag_iddestino, pli_id, cca_id) VALUES
    (1, 'Tomador', 'Nombre del tomador', 'Tomador', 3, true, false, true, true, NULL, 1, 1, 1, 1, NULL, NULL, NULL, 1),
    (2, 'Identificación del tomador', 'NIT o cédula del tomador', 'IdTomador', 3, true, false, true, true, NULL, 2, 1, 1, 1, NULL, NULL, NULL, 1),
    (3, 'Inicio de vigencia', 'Fecha de inicio de la vigencia', 'FechaInicio', 4, true, false, true, true, 'dd/MM/yyyy', 3, 1, 1, 1, NULL, NULL, NULL, 3),
    (4, 'Fin de vigencia', 'Fecha de fin de la vigencia', 'FechaFin', 4, false, true, false, true, 'dd/MM/yyyy', 4, 1, 1, 1, NULL, NULL, NULL, 3),
    (5, 'Forma de pago', 'Forma de pago de la prima', 'FormaPago', 3, true, false, true, true, NULL, 5, 1, 1, 1, NULL, NULL, 1, 4),
    (6, 'Prima total', 'Prima de todos los vehículos', 'PrimaSeleccionadaTotal', 5, false, true, false, true, 'N0', 6, 1, 1, 2, NULL, NULL, NULL, NULL),
    (7, 'Placa', 'Placa del vehículo', 'Placa', 3, true, false, true, true, NULL, 1, 2, 3, 1, NULL, NULL, NULL, 1),
    (8, 'Zona', 'Zona de circulación', 'Zona', 3, true, false, true, true, NULL, 2, 2, 3, 1, NULL, NULL, NULL, 1),
    (9, 'Clasificación', 'Clasificación por capacidad de pasajeros', 'ClasificacionCapacidadPasajeros', 3, true, true, true, true, NULL, 3, 2, 3, 6, NULL, 1, NULL, 1),
    (10, 'Valor asegurado', 'Valor asegurado del vehículo', 'ValorAsegurado', 5, true, false, true, true, 'N0', 4, 2, 3, 1, NULL, NULL, NULL, 2),
    (11, 'Prima', 'Prima del vehículo', 'Prima', 5, false, true, false, true, 'N0', 5, 2, 3, 2, NULL, 1, NULL, NULL),
    (12, 'Clasificación', 'Clasificación por capacidad de pasajeros', 'ClasificacionCapacidadPasajeros', 3, true, true, false, true, NULL, 1, 3, 2, 1, 1, NULL, NULL, NULL),
    (13, 'Prima', 'Prima de la agrupación', 'Prima', 5, true, true, false, true, 'N0', 2, 3, 2, 2, 1, NULL, NULL, NULL),
    (14, 'Prima total', 'Prima del vehículo que suma la prima total', 'PrimaSeleccionadaTotal', 5, false, true, false, false, 'N0', 6, 2, 3, 2, NULL, NULL, NULL, NULL),
    (15, 'Tomador', 'Nombre del tomador', 'Tomador', 3, true, false, true, true, NULL, 1, 5, 1, 1, NULL, NULL, NULL, 1),
    (16, 'Identificación del tomador', 'NIT o cédula del tomador', 'IdTomador', 3, true, false, true, true, NULL, 2, 5, 1, 1, NULL, NULL, NULL, 1),
    (17, 'Inicio de vigencia', 'Fecha de inicio de la vigencia', 'FechaInicio', 4, true, false, true, true, 'dd/MM/yyyy', 3, 5, 1, 1, NULL, NULL, NULL, 3),
    (18, 'Fin de vigencia', 'Fecha de fin de la vigencia', 'FechaFin', 4, false, true, false, true, 'dd/MM/yyyy', 4, 5, 1, 1, NULL, NULL, NULL, 3),
    (19, 'Forma de pago', 'Forma de pago de la prima', 'FormaPago', 3, true, false, true, true, NULL, 5, 5, 1, 1, NULL, NULL, 1, 4),
    (20, 'Prima RC contractual', 'Prima de RC contractual de todos los vehículos', 'PrimaSeleccionadaRCC', 5, false, true, false, true, 'N0', 6, 5, 1, 2, NULL, NULL, NULL, NULL),
    (21, 'Prima total', 'Prima de todos los vehículos', 'PrimaSeleccionadaTotal', 5, false, true, false, true, 'N0', 7, 5, 1, 2, NULL, NULL, NULL, NULL),
    (22, 'Placa', 'Placa del vehículo', 'Placa', 3, true, false, true, true, NULL, 1, 6, 3, 1, NULL, NULL, NULL, 1),
    (23, 'Zona', 'Zona de circulación', 'Zona', 3, true, false, true, true, NULL, 2, 6, 3, 1, NULL, NULL, NULL, 1),
    (24, 'Pasajeros', 'Número de pasajeros del vehículo', 'Pasajeros', 1, true, false, true, true, 'N0', 3, 6, 3, 1, NULL, NULL, NULL, 2),
    (25, 'Clasificación', 'Clasificación por capacidad de pasajeros', 'ClasificacionCapacidadPasajeros', 3, false, true, false, true, NULL, 4, 6, 3, 6, NULL, 1, NULL, NULL),
    (26, 'Valor asegurado', 'Valor asegurado del vehículo', 'ValorAsegurado', 5, true, false, true, true, 'N0', 5, 6, 3, 1, NULL, NULL, NULL, 2),
    (27, 'Prima', 'Prima del vehículo', 'Prima', 5, false, true, false, true, 'N0', 6, 6, 3, 2, NULL, 1, NULL, NULL),
    (28, 'Prima RC contractual', 'Prima del vehículo que suma la prima de RC contractual', 'PrimaSeleccionadaRCC', 5, false, true, false, false, 'N0', 7, 6, 3, 2, NULL, NULL, NULL, NULL),
    (29, 'Prima total', 'Prima del vehículo que suma la prima total', 'PrimaSeleccionadaTotal', 5, false, true, false, false, 'N0', 8, 6, 3, 2, NULL, NULL, NULL, NULL);

-- Reglas de cada tipo (rti): Función global, individual y grupal, procedimiento de lectura,
-- método de lectura, SLIP y validación. La regla de Vehículos, paso condicional, decide el paso
-- siguiente; el método de lectura no tiene clase en el programa (las pruebas traen la suya) y deja
-- sus filas en su propia colección. Las reglas 8 a 11 son las de la póliza y los vehículos del plan
-- Plus de RC contractual; la 12 pide el slip en la liquidación de RC contractual, con el alcance de
-- sus otras reglas.
INSERT INTO producto.dre_definicionregla (dre_id, dre_nombre, dre_descripcion, dre_regla, dre_orden, att_id, atp_id, dag_id, dta_id, uti_id, rti_id) VALUES
    (1, 'Vigencia', 'El fin de la vigencia parte del inicio', 'function vigencia() { FechaFin = FechaInicio; return true; }', 1, 3, 1, NULL, 1, 1, 1),
    (2, 'Vigencia válida', 'El inicio no es posterior al fin', 'function valida() { return FechaInicio <= FechaFin; }', 2, 3, 1, NULL, 1, 1, 5),
    (3, 'Vehículos del tomador', 'Lee los vehículos del tomador de la tabla de referencia',
        '{"procedure":"producto.spVehiculosTomador","paramList":[{"name":"tomador","scope":"global","parameter":"IdTomador"}],"scope":"individual","output":[{"field":"Placa","property":"Placa"},{"field":"Zona","property":"Zona"},{"field":"ValorAsegurado","property":"ValorAsegurado"}]}',
        3, 3, 3, NULL, 1, 1, 2),
    (4, 'Prima por vehículo', 'Dos por ciento del valor asegurado, diez por ciento más en zona rural; la flota pasa a liquidación si no vale más de dos mil millones',
        'function prima() { Prima = ValorAsegurado * 0.02; if (Zona == ''Rural'') Prima = Prima * 1.1; PrimaSeleccionadaTotal = Prima; return Sumar(''ValorAsegurado'') <= 2000000000; }', 2, 1, 3, NULL, 2, 1, 1),
    (5, 'Recargo de la agrupación', 'Cinco por ciento de recargo sobre la prima de la agrupación',
        'function recargo() { Prima = Prima * 1.05; return true; }', 1, 1, 2, 1, 3, 1, 1),
    (6, 'Tarifas de la agrupación', 'Lee las tarifas de la agrupación con un método .NET',
        '{"class":"Tarifas.LecturaTarifas","method":"Leer","paramList":[],"scope":"grupal","collection":"TarifasRC","output":[{"field":"Tasa","property":"Tasa"}]}',
        2, 2, 2, 1, 3, 2, 3),
    (7, 'Slip', 'Muestra el slip de la cotización', 'SlipCotizacion', 1, 1, 1, NULL, 4, 1, 4),
    (8, 'Vigencia', 'El fin de la vigencia parte del inicio', 'function vigencia() { FechaFin = FechaInicio; return true; }', 1, 3, 1, NULL, 5, 1, 1),
    (9, 'Vigencia válida', 'El inicio no es posterior al fin', 'function valida() { return FechaInicio <= FechaFin; }', 2, 3, 1, NULL, 5, 1, 5),
    (10, 'Vehículos del tomador', 'Lee los vehículos del tomador de la tabla de referencia',
        '{"procedure":"producto.spVehiculosTomador","paramList":[{"name":"tomador","scope":"global","parameter":"IdTomador"}],"scope":"individual","output":[{"field":"Placa","property":"Placa"},{"field":"Zona","property":"Zona"},{"field":"ValorAsegurado","property":"ValorAsegurado"}]}',
        3, 3, 3, NULL, 5, 1, 2),
    (11, 'Prima por pasajero', 'Veinticinco mil por pasajero, quince por ciento más en zona rural; más de 19 pasajeros es la otra clasificación; la flota pasa a liquidación si no vale más de dos mil millones',
        'function primaPasajeros() { ClasificacionCapacidadPasajeros = ''Hasta 19''; if (Pasajeros > 19) ClasificacionCapacidadPasajeros = ''Más de 19''; Prima = Pasajeros * 25000; if (Zona == ''Rural'') Prima = Prima * 1.15; PrimaSeleccionadaRCC = Prima; PrimaSeleccionadaTotal = Prima; return Sumar(''ValorAsegurado'') <= 2000000000; }',
        1, 1, 3, NULL, 6, 1, 1),
    (12, 'Slip', 'Muestra el slip de la cotización', 'SlipCotizacion', 3, 1, 2, 1, 3, 1, 4);

-- Tabla de referencia creada como la crea CrearTablaReferencia, con su configuración.
CREATE TABLE referencia2.vehiculos (
    idvehiculos integer GENERATED BY DEFAULT AS IDENTITY NOT NULL,
    idtomador varchar(20) NOT NULL,
    placa varchar(10) NOT NULL,
    zona text NULL,
    valorasegurado double precision NULL,
    fechamatricula timestamp NULL,
    CONSTRAINT pk_vehiculos PRIMARY KEY (idvehiculos)
);
INSERT INTO referencia2.vehiculos (idtomador, placa, zona, valorasegurado, fechamatricula) VALUES
    ('900123456', 'TSA123', 'Urbana', 180000000, '2021-03-15'),
    ('900123456', 'TSB456', 'Rural', 220000000, '2022-07-01'),
    ('900123456', 'TSC789', 'Urbana', 150000000, '2019-11-20');

INSERT INTO referencia.fda_fuentedatos (fda_id, fda_nombre) VALUES (1, 'Vehiculos');
INSERT INTO referencia.cbd_configuracionbd (cbd_id, fda_id, cbd_nombre, cbd_nombretabla, cbd_permisoadicion, cbd_permisomodificar,
    cbd_permisoeliminar, cbd_eliminacionduplicado, cbd_llavetabla) VALUES
    (1, 1, 'Vehículos de la flota', 'Vehiculos', true, true, true, true, 'IdVehiculos');
INSERT INTO referencia.cco_configuracioncolumna (cco_id, cbd_id, tco_id, cco_posicion, cco_nombre, cco_descripcion, cco_tipoestructura,
    cco_nombrecampobd, cco_catalogohistorico) VALUES
    (1, 1, 1, 1, 'IdTomador', 'Identificación del tomador', NULL, 'IdTomador', false),
    (2, 1, 1, 2, 'Placa', 'Placa del vehículo', NULL, 'Placa', false),
    (3, 1, 1, 3, 'Zona', 'Zona de circulación', NULL, 'Zona', false),
    (4, 1, 4, 4, 'ValorAsegurado', 'Valor asegurado', NULL, 'ValorAsegurado', false),
    (5, 1, 3, 5, 'FechaMatricula', 'Fecha de matrícula', true, 'FechaMatricula', false);

-- Procedimiento de lectura de la regla 3: los vehículos del tomador.
CREATE FUNCTION producto.spvehiculostomador(tomador varchar)
RETURNS TABLE (placa varchar, zona text, valorasegurado double precision)
LANGUAGE sql AS $$
    SELECT v.placa, v.zona, v.valorasegurado FROM referencia2.vehiculos v WHERE v.idtomador = tomador ORDER BY v.idvehiculos
$$;

-- Las columnas de identidad siguen después de los ids de la muestra.
DO $$
DECLARE c record;
BEGIN
    FOR c IN SELECT table_schema, table_name, column_name FROM information_schema.columns WHERE is_identity = 'YES' LOOP
        EXECUTE format('SELECT setval(pg_get_serial_sequence(%L, %L), coalesce(max(%I), 0) + 1, false) FROM %I.%I',
            quote_ident(c.table_schema) || '.' || quote_ident(c.table_name), c.column_name, c.column_name, c.table_schema, c.table_name);
    END LOOP;
END $$;
