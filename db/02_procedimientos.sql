-- Procedimientos almacenados que llama el programa (ValvitoService), en el dialecto de PostgreSQL.

-- Carga un archivo CSV en la tabla de referencia que describen cbd_configuracionbd y
-- cco_configuracioncolumna. La primera línea nombra las columnas (cco_nombre o cco_nombrecampobd);
-- el separador es ';' si la primera línea lo tiene, si no ','. Una línea con un valor que no cabe
-- en su columna detiene el cargue con su número y mensaje (el programa deja el proceso en Error);
-- si no, el proceso termina Completado (3). borrar vacía la tabla antes de cargar.
CREATE PROCEDURE referencia.spcarguearchivo(
    archivoid integer, procesoid bigint, configuracionid integer, nombrearchivolog varchar,
    csv text, rutalog varchar, periodoinicio timestamp, periodofin timestamp, borrar boolean)
LANGUAGE plpgsql
SET datestyle = 'ISO, DMY'
AS $$
DECLARE
    tabla text;
    lineas text[];
    separador text;
    encabezado text[];
    campos text[];
    columna record;
    columnas text;
    valores text;
    valor text;
    posicion integer;
    numero integer;
BEGIN
    SELECT lower(cbd_nombretabla) INTO tabla FROM referencia.cbd_configuracionbd WHERE cbd_id = configuracionid;
    IF tabla IS NULL THEN
        RAISE EXCEPTION 'No existe la configuración %', configuracionid;
    END IF;
    IF borrar THEN
        EXECUTE format('DELETE FROM referencia2.%I', tabla);
    END IF;

    lineas := regexp_split_to_array(replace(replace(coalesce(csv, ''), E'\r', ''), chr(65279), ''), E'\n');
    separador := CASE WHEN position(';' IN lineas[1]) > 0 THEN ';' ELSE ',' END;
    encabezado := string_to_array(lower(replace(lineas[1], '"', '')), separador);

    FOR numero IN 2 .. coalesce(array_length(lineas, 1), 0) LOOP
        CONTINUE WHEN trim(lineas[numero]) = '';
        campos := string_to_array(lineas[numero], separador);
        columnas := '';
        valores := '';
        FOR columna IN
            SELECT lower(c.cco_nombrecampobd) AS campo, lower(c.cco_nombre) AS nombre, c.tco_id
            FROM referencia.cco_configuracioncolumna c
            WHERE c.cbd_id = configuracionid AND c.cco_nombrecampobd IS NOT NULL
            ORDER BY c.cco_posicion
        LOOP
            posicion := coalesce(array_position(encabezado, columna.campo), array_position(encabezado, columna.nombre));
            CONTINUE WHEN posicion IS NULL;
            valor := nullif(trim(both '"' FROM trim(campos[posicion])), '');
            columnas := columnas || CASE WHEN columnas = '' THEN '' ELSE ', ' END || quote_ident(columna.campo);
            valores := valores || CASE WHEN valores = '' THEN '' ELSE ', ' END
                || CASE columna.tco_id
                       WHEN 2 THEN quote_nullable(valor) || '::integer'
                       WHEN 3 THEN quote_nullable(valor) || '::timestamp'
                       WHEN 4 THEN quote_nullable(replace(valor, ',', '.')) || '::double precision'
                       ELSE quote_nullable(valor)
                   END;
        END LOOP;
        BEGIN
            EXECUTE format('INSERT INTO referencia2.%I (%s) VALUES (%s)', tabla, columnas, valores);
        EXCEPTION WHEN OTHERS THEN
            RAISE EXCEPTION 'Línea %: %', numero, SQLERRM;
        END;
    END LOOP;

    UPDATE referencia.arc_archivo
    SET arc_periodoinicio = periodoinicio, arc_periodofin = periodofin, arc_nombrelog = nullif(nombrearchivolog, '')
    WHERE arc_id = archivoid;
    UPDATE pro_proceso
    SET pet_id = 3, pro_porcentaje = 100, pro_fechafin = localtimestamp
    WHERE pro_id = procesoid;
END $$;

-- Copia un paquete con sus productos (con el nombre del paquete nuevo entre paréntesis, pues el
-- nombre de un producto es único), planes, amparos de los planes y definiciones (procesos,
-- tareas, parámetros, reglas y pasos de las tareas) con un nombre nuevo; nuevopaquete es el id
-- del paquete nuevo.
CREATE PROCEDURE producto.sppaqueteclonar(paquete integer, nuevonombre varchar, nuevadescripcion varchar, OUT nuevopaquete integer)
LANGUAGE plpgsql AS $$
DECLARE
    r record;
    id_nuevo integer;
BEGIN
    DROP TABLE IF EXISTS pg_temp.clon;
    CREATE TEMP TABLE clon (tabla text, viejo integer, nuevo integer);

    INSERT INTO producto.paq_paquete (paq_nombre, paq_descripcion) VALUES (nuevonombre, nuevadescripcion)
    RETURNING paq_id INTO nuevopaquete;
    INSERT INTO clon VALUES ('paq', paquete, nuevopaquete);

    FOR r IN SELECT p.* FROM producto.pro_producto p JOIN producto.ppr_paqueteproducto pp ON pp.pro_id = p.pro_id WHERE pp.paq_id = paquete LOOP
        INSERT INTO producto.pro_producto (pro_nombre, pro_descripcion, pro_diainiciovigencia, pro_horainiciovigencia,
            pro_modalidadvigenciafija, pro_periodicidad, pro_periodicidadpago, pro_periodicidaddevengamiento,
            pro_requieresarlaft, pro_formatospoliza, pti_id)
        VALUES (left(r.pro_nombre || ' (' || nuevonombre || ')', 200), r.pro_descripcion, r.pro_diainiciovigencia, r.pro_horainiciovigencia,
            r.pro_modalidadvigenciafija, r.pro_periodicidad, r.pro_periodicidadpago, r.pro_periodicidaddevengamiento,
            r.pro_requieresarlaft, r.pro_formatospoliza, r.pti_id)
        RETURNING pro_id INTO id_nuevo;
        INSERT INTO clon VALUES ('pro', r.pro_id, id_nuevo);
        INSERT INTO producto.ppr_paqueteproducto (paq_id, pro_id) VALUES (nuevopaquete, id_nuevo);
    END LOOP;
    CALL producto.spclonardefiniciones();
END $$;

-- Copia un producto (sin paquete) con un nombre nuevo, sus planes, amparos y definiciones, como
-- sppaqueteclonar; nuevoproducto es el id del producto nuevo.
CREATE PROCEDURE producto.spproductoclonar(producto integer, nuevonombre varchar, nuevadescripcion varchar, OUT nuevoproducto integer)
LANGUAGE plpgsql AS $$
BEGIN
    DROP TABLE IF EXISTS pg_temp.clon;
    CREATE TEMP TABLE clon (tabla text, viejo integer, nuevo integer);

    INSERT INTO producto.pro_producto (pro_nombre, pro_descripcion, pro_diainiciovigencia, pro_horainiciovigencia,
        pro_modalidadvigenciafija, pro_periodicidad, pro_periodicidadpago, pro_periodicidaddevengamiento,
        pro_requieresarlaft, pro_formatospoliza, pti_id)
    SELECT nuevonombre, nuevadescripcion, p.pro_diainiciovigencia, p.pro_horainiciovigencia,
        p.pro_modalidadvigenciafija, p.pro_periodicidad, p.pro_periodicidadpago, p.pro_periodicidaddevengamiento,
        p.pro_requieresarlaft, p.pro_formatospoliza, p.pti_id
    FROM producto.pro_producto p WHERE p.pro_id = producto
    RETURNING pro_id INTO nuevoproducto;
    INSERT INTO clon VALUES ('pro', producto, nuevoproducto);
    CALL producto.spclonardefiniciones();
END $$;

-- Copia, tras el paquete o el producto que la tabla temporal clon ya tiene (viejo → nuevo), los
-- planes, amparos de los planes y definiciones; al final borra clon.
CREATE PROCEDURE producto.spclonardefiniciones()
LANGUAGE plpgsql AS $$
DECLARE
    r record;
    id_nuevo integer;
BEGIN
    FOR r IN SELECT p.* FROM producto.pla_plan p JOIN clon c ON c.tabla = 'pro' AND c.viejo = p.pro_id LOOP
        INSERT INTO producto.pla_plan (pla_nombre, pla_descripcion, pro_id)
        VALUES (r.pla_nombre, r.pla_descripcion, (SELECT c.nuevo FROM clon c WHERE c.tabla = 'pro' AND c.viejo = r.pro_id))
        RETURNING pla_id INTO id_nuevo;
        INSERT INTO clon VALUES ('pla', r.pla_id, id_nuevo);
    END LOOP;

    FOR r IN SELECT a.* FROM producto.pam_planamparo a JOIN clon c ON c.tabla = 'pla' AND c.viejo = a.pla_id LOOP
        INSERT INTO producto.pam_planamparo (pam_esprincipal, pla_id, amp_id)
        VALUES (r.pam_esprincipal, (SELECT c.nuevo FROM clon c WHERE c.tabla = 'pla' AND c.viejo = r.pla_id), r.amp_id)
        RETURNING pam_id INTO id_nuevo;
        INSERT INTO clon VALUES ('pam', r.pam_id, id_nuevo);
    END LOOP;

    FOR r IN SELECT d.* FROM producto.def_definicion d
             WHERE EXISTS (SELECT 1 FROM clon c WHERE (c.tabla, c.viejo) IN (('paq', d.paq_id), ('pro', d.pro_id), ('pla', d.pla_id))) LOOP
        INSERT INTO producto.def_definicion (paq_id, pro_id, pla_id)
        VALUES ((SELECT c.nuevo FROM clon c WHERE c.tabla = 'paq' AND c.viejo = r.paq_id),
                (SELECT c.nuevo FROM clon c WHERE c.tabla = 'pro' AND c.viejo = r.pro_id),
                (SELECT c.nuevo FROM clon c WHERE c.tabla = 'pla' AND c.viejo = r.pla_id))
        RETURNING def_id INTO id_nuevo;
        INSERT INTO clon VALUES ('def', r.def_id, id_nuevo);
    END LOOP;

    FOR r IN SELECT d.* FROM producto.dpr_definicionproceso d JOIN clon c ON c.tabla = 'def' AND c.viejo = d.def_id LOOP
        INSERT INTO producto.dpr_definicionproceso (dpr_nombre, dpr_descripcion, def_id, prc_id, wor_id)
        VALUES (r.dpr_nombre, r.dpr_descripcion, (SELECT c.nuevo FROM clon c WHERE c.tabla = 'def' AND c.viejo = r.def_id), r.prc_id, r.wor_id)
        RETURNING dpr_id INTO id_nuevo;
        INSERT INTO clon VALUES ('dpr', r.dpr_id, id_nuevo);
    END LOOP;

    FOR r IN SELECT t.* FROM producto.dta_definiciontarea t JOIN clon c ON c.tabla = 'dpr' AND c.viejo = t.dpr_id LOOP
        INSERT INTO producto.dta_definiciontarea (dta_nombre, dta_descripcion, dpr_id)
        VALUES (r.dta_nombre, r.dta_descripcion, (SELECT c.nuevo FROM clon c WHERE c.tabla = 'dpr' AND c.viejo = r.dpr_id))
        RETURNING dta_id INTO id_nuevo;
        INSERT INTO clon VALUES ('dta', r.dta_id, id_nuevo);
    END LOOP;

    FOR r IN SELECT p.* FROM producto.dpa_definicionparametro p JOIN clon c ON c.tabla = 'dta' AND c.viejo = p.dta_id LOOP
        INSERT INTO producto.dpa_definicionparametro (dpa_nombre, dpa_descripcion, dpa_identificador, tip_id,
            dpa_entrada, dpa_salida, dpa_captura, dpa_presentacion, dpa_formato, dpa_regexvalidacion, dpa_posicion,
            dta_id, atp_id, cti_id, dag_id, dag_iddestino, pli_id, cca_id, pam_id)
        VALUES (r.dpa_nombre, r.dpa_descripcion, r.dpa_identificador, r.tip_id,
            r.dpa_entrada, r.dpa_salida, r.dpa_captura, r.dpa_presentacion, r.dpa_formato, r.dpa_regexvalidacion, r.dpa_posicion,
            (SELECT c.nuevo FROM clon c WHERE c.tabla = 'dta' AND c.viejo = r.dta_id), r.atp_id, r.cti_id, r.dag_id, r.dag_iddestino, r.pli_id, r.cca_id,
            coalesce((SELECT c.nuevo FROM clon c WHERE c.tabla = 'pam' AND c.viejo = r.pam_id), r.pam_id))
        RETURNING dpa_id INTO id_nuevo;
        INSERT INTO clon VALUES ('dpa', r.dpa_id, id_nuevo);
    END LOOP;
    UPDATE producto.dpa_definicionparametro p
    SET dpa_origenid = coalesce((SELECT c.nuevo FROM clon c WHERE c.tabla = 'dpa' AND c.viejo = o.dpa_origenid), o.dpa_origenid)
    FROM producto.dpa_definicionparametro o JOIN clon c ON c.tabla = 'dpa' AND c.viejo = o.dpa_id
    WHERE p.dpa_id = c.nuevo AND o.dpa_origenid IS NOT NULL;

    INSERT INTO producto.dre_definicionregla (dre_nombre, dre_descripcion, dre_regla, dre_orden, att_id, atp_id, aut_id, dag_id, dta_id, uti_id, pam_id, rti_id)
    SELECT d.dre_nombre, d.dre_descripcion, d.dre_regla, d.dre_orden, d.att_id, d.atp_id, d.aut_id, d.dag_id, c.nuevo, d.uti_id,
        coalesce((SELECT m.nuevo FROM clon m WHERE m.tabla = 'pam' AND m.viejo = d.pam_id), d.pam_id), d.rti_id
    FROM producto.dre_definicionregla d JOIN clon c ON c.tabla = 'dta' AND c.viejo = d.dta_id;

    INSERT INTO producto.tpa_tareapaso (pas_id, dta_id)
    SELECT t.pas_id, c.nuevo FROM producto.tpa_tareapaso t JOIN clon c ON c.tabla = 'dta' AND c.viejo = t.dta_id;

    DROP TABLE clon;
END $$;
