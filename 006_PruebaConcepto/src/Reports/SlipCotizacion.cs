/*
 * Builds a DevExpress report class whose layout is stored in an embedded report layout resource
 * rather than in code. That layout holds the bands, tables, labels, pictures, rich-text blocks,
 * styles and a JSON data source. The constructor runs InitializeComponent, which gives the
 * resource name to a ReportInitializer. The initializer loads that layout and then hands back each
 * named element, which is stored in a typed private field. Only InitializeComponent assigns these
 * fields, so what prints and how it binds to data is set by the layout resource and the data the
 * JSON source supplies. The three overrides forward straight to XtraReport, so data-source
 * handling is the base class's.
 */
namespace PruebaConcepto.Reports {
    
    /// <summary>
    /// Derives from XtraReport, so it inherits the report engine: paging, band rendering, preview
    /// and export. The fields below are only typed handles into the loaded layout, and each one is
    /// null until the constructor's call to InitializeComponent has returned.
    /// </summary>
    public class SlipCotizacion : DevExpress.XtraReports.UI.XtraReport {
        
        /// <summary>
        /// Margin bands print in the page margins on every page, and their height follows the
        /// report's margin settings, so content placed here is bounded by the top margin.
        /// </summary>
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        
        /// <summary>
        /// Counterpart of TopMargin for the bottom page margin, bound by the name "BottomMargin" in
        /// the layout.
        /// </summary>
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        
        /// <summary>
        /// Root detail band, printed once for each record the report's own data member yields;
        /// nested collections are printed by the DetailReportBand fields, not by this band.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        
        /// <summary>
        /// A DetailReportBand is a nested report over its own data member, and its inner detail
        /// band prints once per item of that collection. The collection each one reads is set in
        /// the layout, not in this class.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand Amparos;
        
        /// <summary>
        /// Nested report band bound by the name "Deducibles"; the string in InitializeComponent
        /// must match the band's name in the layout exactly, or this field is not bound to it.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand Deducibles;
        
        /// <summary>
        /// Nested report band bound by the name "PrimasPorSegmento", separate from
        /// PrimasPorSegmentoUsoVehiculo below; each has its own data member and its own bands in
        /// the layout.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand PrimasPorSegmento;
        
        /// <summary>
        /// Distinct band from PropuestaEconomica further down; both exist in the layout at the same
        /// time, and each is looked up by its own exact name.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand PropuestaEconomicaOld;
        
        /// <summary>
        /// Nested report band bound by the name "ClausulasParticulares"; its printed text comes
        /// from controls placed inside it in the layout.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand ClausulasParticulares;
        
        /// <summary>
        /// Nested report band bound by the name "PoliticasPrivacidadDatos"; like the other
        /// DetailReportBands, it prints in the order the layout gives.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand PoliticasPrivacidadDatos;
        
        /// <summary>
        /// Nested report band bound by the name "AnexoAsistenciaLegal".
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand AnexoAsistenciaLegal;
        
        /// <summary>
        /// Separate nested report from PrimasPorSegmento, with its own data member and bands;
        /// changing one in the layout does not change the other.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand PrimasPorSegmentoUsoVehiculo;
        
        /// <summary>
        /// Separate nested report from Deducibles, bound by its own name "DeduciblesUsoVehiculo".
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand DeduciblesUsoVehiculo;
        
        /// <summary>
        /// Nested report band bound by the name "PropuestaEconomica", distinct from
        /// PropuestaEconomicaOld.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand PropuestaEconomica;
        
        /// <summary>
        /// Picture boxes show images held in or referenced by the layout. Their numbered names come
        /// from the layout and must be used exactly as they stand in any code that reaches them.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPictureBox pictureBox1;
        
        /// <summary>
        /// Labels print a fixed text or an expression set in the layout; none of them is given text
        /// in this class.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel label2;
        
        private DevExpress.XtraReports.UI.XRLabel label3;
        
        private DevExpress.XtraReports.UI.XRLabel label16;
        
        private DevExpress.XtraReports.UI.XRPictureBox pictureBox3;
        
        /// <summary>
        /// A SubBand attaches below a parent band and prints right after it, so one band can be
        /// split into parts that are each sized or hidden on their own. Caratula, Tomador and
        /// CondicionesTomador are three such parts.
        /// </summary>
        private DevExpress.XtraReports.UI.SubBand Caratula;
        
        private DevExpress.XtraReports.UI.SubBand Tomador;
        
        private DevExpress.XtraReports.UI.SubBand CondicionesTomador;
        
        private DevExpress.XtraReports.UI.XRLabel label22;
        
        private DevExpress.XtraReports.UI.XRLabel label23;
        
        private DevExpress.XtraReports.UI.XRPictureBox pictureBox9;
        
        /// <summary>
        /// An XRTable is made of XRTableRow children, and each row holds XRTableCell children.
        /// Which table owns each of the rows and cells declared after this field is recorded only
        /// in the layout.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable table12;
        
        /// <summary>
        /// Table rows are bound one by one by name, so deleting a row in the layout means deleting
        /// its field and its GetControl call as well.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow tableRow74;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow75;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow76;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow77;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow78;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow79;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow80;
        
        /// <summary>
        /// Table cells can hold text, an expression or child controls such as picture boxes. The
        /// gaps in their numbering have no effect, since every lookup goes by name.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell tableCell97;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell108;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell112;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell116;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell119;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell121;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell123;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell125;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell127;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell128;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell129;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell130;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell131;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell132;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell133;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell134;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell135;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell137;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell138;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell139;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell140;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell141;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell142;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell143;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell144;
        
        private DevExpress.XtraReports.UI.XRLabel label20;
        
        /// <summary>
        /// Group header and footer bands print before and after each group of records. A header
        /// with no group fields prints once at the start of the report level that holds it.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        
        /// <summary>
        /// Footer paired with a group at its report level, printed after the last record of that
        /// group.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        
        /// <summary>
        /// Vertical bands lay records out side by side as columns instead of stacking them as rows.
        /// VerticalHeader supplies the caption column, and a report level that holds a vertical
        /// detail band cannot also hold a regular detail band.
        /// </summary>
        private DevExpress.XtraReports.UI.VerticalDetailBand VerticalDetail;
        
        /// <summary>
        /// Header column printed to the left of the VerticalDetail columns.
        /// </summary>
        private DevExpress.XtraReports.UI.VerticalHeaderBand VerticalHeader;
        
        private DevExpress.XtraReports.UI.XRLabel label5;
        
        /// <summary>
        /// XRRichText controls render formatted text, such as RTF or HTML, that comes from the
        /// layout or from a binding, and they keep fonts and paragraph styling that a plain label
        /// would not.
        /// </summary>
        private DevExpress.XtraReports.UI.XRRichText richText11;
        
        /// <summary>
        /// One of the few controls with a descriptive name, like PrimaSeleccionadaRCC below; its
        /// text or expression lives in the layout, and this field gives code a stable handle to it.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel TotalCoberturaCOP;
        
        private DevExpress.XtraReports.UI.XRLabel label4;
        
        /// <summary>
        /// Second large table; its rows and cells follow this field, and its picture boxes sit
        /// among the cell fields.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable table2;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow8;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow11;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow12;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow13;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow14;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow15;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow16;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow17;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow18;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow19;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow20;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow21;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow22;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow23;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow24;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell7;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell22;
        
        private DevExpress.XtraReports.UI.XRPictureBox pictureBox4;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell27;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell28;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell30;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell36;
        
        private DevExpress.XtraReports.UI.XRPictureBox pictureBox5;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell39;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell42;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell45;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell48;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell51;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell54;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell57;
        
        private DevExpress.XtraReports.UI.XRPictureBox pictureBox6;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell60;
        
        private DevExpress.XtraReports.UI.XRPictureBox pictureBox7;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell63;
        
        private DevExpress.XtraReports.UI.XRPictureBox pictureBox8;
        
        /// <summary>
        /// Another multi-row table whose fifteen rows are declared directly after it, each bound by
        /// its own name.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable table7;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow39;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow41;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow42;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow43;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow44;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow45;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow46;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow47;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow48;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow49;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow50;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow51;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow52;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow53;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow54;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell3;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell8;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell23;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell25;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell29;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell33;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell38;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell41;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell44;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell47;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell50;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell53;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell56;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell59;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell62;
        
        /// <summary>
        /// Report JSON data source, fetched with GetDataSource rather than GetControl because it is
        /// a data component, not a printed control; where the JSON comes from and its schema are
        /// stored in the layout.
        /// </summary>
        private DevExpress.DataAccess.Json.JsonDataSource jsonDataSource;
        
        /// <summary>
        /// One of the numbered detail bands (Detail1 through Detail8), each separate from the root
        /// Detail; which nested report owns each one is recorded in the layout.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail2;
        
        /// <summary>
        /// Group header at some report level, printed before that level's records.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader2;
        
        private DevExpress.XtraReports.UI.XRTable table3;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow9;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow25;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow26;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow27;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow29;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow30;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow31;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow32;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell12;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell13;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell32;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell37;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell40;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell43;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell46;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell49;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell58;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell61;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell64;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell65;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell66;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell67;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell68;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell69;
        
        private DevExpress.XtraReports.UI.XRLabel label7;
        
        /// <summary>
        /// Detail band separate from Detail2, bound by the name "Detail3".
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail3;
        
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader3;
        
        /// <summary>
        /// Group footer bound by the name "GroupFooter2", printed after its group at its own report
        /// level.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter2;
        
        private DevExpress.XtraReports.UI.XRLabel label1;
        
        private DevExpress.XtraReports.UI.XRTable table6;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow40;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell18;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell93;
        
        private DevExpress.XtraReports.UI.XRTable table4;
        
        private DevExpress.XtraReports.UI.XRLabel label21;
        
        private DevExpress.XtraReports.UI.XRLabel label11;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow10;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow38;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell17;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell91;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell92;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell94;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell95;
        
        private DevExpress.XtraReports.UI.XRLabel label13;
        
        private DevExpress.XtraReports.UI.XRLabel label14;
        
        /// <summary>
        /// Named label bound by the name "PrimaSeleccionadaRCC", with its content set in the layout
        /// like TotalCoberturaCOP.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel PrimaSeleccionadaRCC;
        
        /// <summary>
        /// Detail band bound by the name "Detail5"; the detail bands are declared out of numeric
        /// order, which does not affect the lookup.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail5;
        
        private DevExpress.XtraReports.UI.XRLabel label15;
        
        private DevExpress.XtraReports.UI.XRLabel label8;
        
        private DevExpress.XtraReports.UI.XRLabel label9;
        
        private DevExpress.XtraReports.UI.XRTable table5;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow28;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow33;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow34;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow35;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow36;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow37;

        private DevExpress.XtraReports.UI.XRTableCell tableCell52;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell55;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell70;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell71;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell72;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell73;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell74;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell75;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell76;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell77;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell78;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell79;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell80;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell81;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell82;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell83;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell84;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell85;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell86;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell87;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell88;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell89;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell90;
        
        /// <summary>
        /// Detail band whose rich-text fields (richText8, richText7, richText5) are declared right
        /// after it.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail4;
        
        private DevExpress.XtraReports.UI.XRLabel label18;
        
        private DevExpress.XtraReports.UI.XRRichText richText8;
        
        private DevExpress.XtraReports.UI.XRRichText richText7;
        
        private DevExpress.XtraReports.UI.XRRichText richText5;
        
        /// <summary>
        /// Detail band bound by the name "Detail6", followed by its rich-text and label fields.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail6;
        
        private DevExpress.XtraReports.UI.XRRichText richText9;
        
        private DevExpress.XtraReports.UI.XRLabel label17;
        
        /// <summary>
        /// Detail band bound by the name "Detail7".
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail7;
        
        private DevExpress.XtraReports.UI.XRRichText richText10;
        
        private DevExpress.XtraReports.UI.XRLabel label19;
        
        /// <summary>
        /// Group header bound by the name "GroupHeader4", declared next to VerticalDetail1.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader4;
        
        /// <summary>
        /// Second vertical detail band; like VerticalDetail, it places records in columns and
        /// cannot share its report level with a regular detail band.
        /// </summary>
        private DevExpress.XtraReports.UI.VerticalDetailBand VerticalDetail1;
        
        /// <summary>
        /// Nested report band with a layout default name, bound the same way as the named
        /// DetailReportBands above.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport1;
        
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter3;
        
        private DevExpress.XtraReports.UI.XRLabel label10;
        
        private DevExpress.XtraReports.UI.XRLabel label6;
        
        private DevExpress.XtraReports.UI.XRTable table9;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow56;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow57;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell98;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell104;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell100;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell101;
        
        /// <summary>
        /// Detail band bound by the name "Detail1", followed by table10 and its single row.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail1;
        
        private DevExpress.XtraReports.UI.XRTable table10;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow58;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell103;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell99;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell102;
        
        private DevExpress.XtraReports.UI.XRLabel label12;
        
        private DevExpress.XtraReports.UI.XRLabel label24;
        
        private DevExpress.XtraReports.UI.XRLabel label25;
        
        /// <summary>
        /// Group header bound by the name "GroupHeader5", declared next to VerticalDetail2 and
        /// VerticalHeader1.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader5;
        
        /// <summary>
        /// Third vertical detail band, paired in declaration with VerticalHeader1.
        /// </summary>
        private DevExpress.XtraReports.UI.VerticalDetailBand VerticalDetail2;
        
        /// <summary>
        /// Caption column for a vertical band layout, bound by the name "VerticalHeader1".
        /// </summary>
        private DevExpress.XtraReports.UI.VerticalHeaderBand VerticalHeader1;
        
        private DevExpress.XtraReports.UI.XRLabel label26;
        
        private DevExpress.XtraReports.UI.XRTable table11;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow66;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow67;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow68;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow69;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow70;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow71;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow72;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow73;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell106;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell110;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell114;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell118;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell120;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell122;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell124;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell126;
        
        private DevExpress.XtraReports.UI.XRTable table8;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow55;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow59;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow60;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow61;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow62;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow63;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow64;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow65;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell96;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell105;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell107;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell109;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell111;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell113;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell115;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell117;
        
        /// <summary>
        /// Group header bound by the name "GroupHeader6", declared next to VerticalDetail3 and
        /// DetailReport.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader6;
        
        private DevExpress.XtraReports.UI.VerticalDetailBand VerticalDetail3;
        
        /// <summary>
        /// Second nested report band with a default name, separate from DetailReport1.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        
        private DevExpress.XtraReports.UI.XRLabel label27;
        
        private DevExpress.XtraReports.UI.XRLabel label28;
        
        private DevExpress.XtraReports.UI.XRLabel label29;
        
        private DevExpress.XtraReports.UI.XRTable table1;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow1;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow2;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell1;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell2;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell11;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell4;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell5;
        
        /// <summary>
        /// Detail band bound by the name "Detail8", declared next to GroupFooter4 and table13.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail8;
        
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter4;
        
        /// <summary>
        /// Single-row table bound by the name "table13"; its four cells are declared after it.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable table13;
        
        private DevExpress.XtraReports.UI.XRTableRow tableRow3;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell6;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell14;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell9;
        
        private DevExpress.XtraReports.UI.XRTableCell tableCell10;
        
        private DevExpress.XtraReports.UI.XRLabel label30;
        
        /// <summary>
        /// Four XRControlStyle objects (general, header, data, total) loaded with GetStyle. A
        /// control that names a style takes its look from it, so changing one of these reaches
        /// every control the layout assigns it to.
        /// </summary>
        private DevExpress.XtraReports.UI.XRControlStyle crossTabGeneralStyle1;
        
        private DevExpress.XtraReports.UI.XRControlStyle crossTabHeaderStyle1;
        
        private DevExpress.XtraReports.UI.XRControlStyle crossTabDataStyle1;
        
        private DevExpress.XtraReports.UI.XRControlStyle crossTabTotalStyle1;
        
        /// <summary>
        /// Declared last and bound last of the controls, after label30; declaration order has no
        /// effect, because each lookup goes only by name.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell tableCell136;
        
        /// <summary>
        /// Constructor for the report; the layout has to be loaded here before any band, control or
        /// field is used.
        /// </summary>
        public SlipCotizacion() {
            // Without this call every field stays null and no layout is loaded, because nothing
            // else in this class adds bands or controls.
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Forwards reads and writes to XtraReport unchanged, so setting an XML data path behaves
        /// exactly as on the base report.
        /// </summary>
        public override string XmlDataPath {
            get {
                // Returns what the base class stores; no default is computed here.
                return base.XmlDataPath;
            }
            set {
                // Stores the value through the base setter with no checks of its own, so null or
                // an empty path reaches XtraReport as given.
                base.XmlDataPath = value;
            }
        }
        
        /// <summary>
        /// Override of an XtraReport hook for adjusting the data source; this version adds no step
        /// of its own.
        /// </summary>
        protected override void AdjustDataSource() {
            // Keeping the base call means the inherited adjustment still runs; new logic placed
            // before or after it runs in that order relative to it.
            base.AdjustDataSource();
        }
        
        /// <summary>
        /// Receives the data source being assigned and returns what the base returns, so the object
        /// passed in is handled exactly as XtraReport handles it, null included.
        /// </summary>
        protected override object SetDataSource(object dataSource) {
            // The return value comes from the base unchanged, so callers see the same result they
            // would get without this override.
            return base.SetDataSource(dataSource);
        }
        
        /// <summary>
        /// Loads the layout from the embedded resource named by the string, which must match the
        /// resource's manifest name (namespace plus file name). Each GetControl&lt;T&gt; call then
        /// looks up an element by its layout name as type T, so renaming a control, changing its
        /// type or removing it in the layout breaks the binding of the matching field. The data
        /// source and styles are fetched last with their own lookup methods.
        /// </summary>
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "PruebaConcepto.Reports.SlipCotizacion.vsrepx");
            this.TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.Amparos = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("Amparos");
            this.Deducibles = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("Deducibles");
            this.PrimasPorSegmento = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("PrimasPorSegmento");
            this.PropuestaEconomicaOld = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("PropuestaEconomicaOld");
            this.ClausulasParticulares = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("ClausulasParticulares");
            this.PoliticasPrivacidadDatos = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("PoliticasPrivacidadDatos");
            this.AnexoAsistenciaLegal = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("AnexoAsistenciaLegal");
            this.PrimasPorSegmentoUsoVehiculo = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("PrimasPorSegmentoUsoVehiculo");
            this.DeduciblesUsoVehiculo = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("DeduciblesUsoVehiculo");
            this.PropuestaEconomica = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("PropuestaEconomica");
            this.pictureBox1 = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pictureBox1");
            this.label2 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label2");
            this.label3 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label3");
            this.label16 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label16");
            this.pictureBox3 = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pictureBox3");
            this.Caratula = initializer.GetControl<DevExpress.XtraReports.UI.SubBand>("Caratula");
            this.Tomador = initializer.GetControl<DevExpress.XtraReports.UI.SubBand>("Tomador");
            this.CondicionesTomador = initializer.GetControl<DevExpress.XtraReports.UI.SubBand>("CondicionesTomador");
            this.label22 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label22");
            this.label23 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label23");
            this.pictureBox9 = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pictureBox9");
            this.table12 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table12");
            this.tableRow74 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow74");
            this.tableRow75 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow75");
            this.tableRow76 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow76");
            this.tableRow77 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow77");
            this.tableRow78 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow78");
            this.tableRow79 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow79");
            this.tableRow80 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow80");
            this.tableCell97 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell97");
            this.tableCell108 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell108");
            this.tableCell112 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell112");
            this.tableCell116 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell116");
            this.tableCell119 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell119");
            this.tableCell121 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell121");
            this.tableCell123 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell123");
            this.tableCell125 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell125");
            this.tableCell127 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell127");
            this.tableCell128 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell128");
            this.tableCell129 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell129");
            this.tableCell130 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell130");
            this.tableCell131 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell131");
            this.tableCell132 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell132");
            this.tableCell133 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell133");
            this.tableCell134 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell134");
            this.tableCell135 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell135");
            this.tableCell137 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell137");
            this.tableCell138 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell138");
            this.tableCell139 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell139");
            this.tableCell140 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell140");
            this.tableCell141 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell141");
            this.tableCell142 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell142");
            this.tableCell143 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell143");
            this.tableCell144 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell144");
            this.label20 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label20");
            this.GroupHeader1 = initializer.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
            this.GroupFooter1 = initializer.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("GroupFooter1");
            this.VerticalDetail = initializer.GetControl<DevExpress.XtraReports.UI.VerticalDetailBand>("VerticalDetail");
            this.VerticalHeader = initializer.GetControl<DevExpress.XtraReports.UI.VerticalHeaderBand>("VerticalHeader");
            this.label5 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label5");
            this.richText11 = initializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("richText11");
            this.TotalCoberturaCOP = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("TotalCoberturaCOP");
            this.label4 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label4");
            this.table2 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table2");
            this.tableRow8 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow8");
            this.tableRow11 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow11");
            this.tableRow12 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow12");
            this.tableRow13 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow13");
            this.tableRow14 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow14");
            this.tableRow15 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow15");
            this.tableRow16 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow16");
            this.tableRow17 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow17");
            this.tableRow18 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow18");
            this.tableRow19 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow19");
            this.tableRow20 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow20");
            this.tableRow21 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow21");
            this.tableRow22 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow22");
            this.tableRow23 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow23");
            this.tableRow24 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow24");
            this.tableCell7 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell7");
            this.tableCell22 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell22");
            this.pictureBox4 = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pictureBox4");
            this.tableCell27 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell27");
            this.tableCell28 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell28");
            this.tableCell30 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell30");
            this.tableCell36 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell36");
            this.pictureBox5 = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pictureBox5");
            this.tableCell39 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell39");
            this.tableCell42 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell42");
            this.tableCell45 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell45");
            this.tableCell48 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell48");
            this.tableCell51 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell51");
            this.tableCell54 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell54");
            this.tableCell57 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell57");
            this.pictureBox6 = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pictureBox6");
            this.tableCell60 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell60");
            this.pictureBox7 = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pictureBox7");
            this.tableCell63 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell63");
            this.pictureBox8 = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pictureBox8");
            this.table7 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table7");
            this.tableRow39 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow39");
            this.tableRow41 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow41");
            this.tableRow42 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow42");
            this.tableRow43 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow43");
            this.tableRow44 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow44");
            this.tableRow45 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow45");
            this.tableRow46 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow46");
            this.tableRow47 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow47");
            this.tableRow48 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow48");
            this.tableRow49 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow49");
            this.tableRow50 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow50");
            this.tableRow51 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow51");
            this.tableRow52 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow52");
            this.tableRow53 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow53");
            this.tableRow54 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow54");
            this.tableCell3 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell3");
            this.tableCell8 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell8");
            this.tableCell23 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell23");
            this.tableCell25 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell25");
            this.tableCell29 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell29");
            this.tableCell33 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell33");
            this.tableCell38 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell38");
            this.tableCell41 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell41");
            this.tableCell44 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell44");
            this.tableCell47 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell47");
            this.tableCell50 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell50");
            this.tableCell53 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell53");
            this.tableCell56 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell56");
            this.tableCell59 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell59");
            this.tableCell62 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell62");
            this.Detail2 = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail2");
            this.GroupHeader2 = initializer.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader2");
            this.table3 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table3");
            this.tableRow9 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow9");
            this.tableRow25 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow25");
            this.tableRow26 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow26");
            this.tableRow27 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow27");
            this.tableRow29 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow29");
            this.tableRow30 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow30");
            this.tableRow31 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow31");
            this.tableRow32 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow32");
            this.tableCell12 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell12");
            this.tableCell13 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell13");
            this.tableCell32 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell32");
            this.tableCell37 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell37");
            this.tableCell40 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell40");
            this.tableCell43 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell43");
            this.tableCell46 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell46");
            this.tableCell49 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell49");
            this.tableCell58 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell58");
            this.tableCell61 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell61");
            this.tableCell64 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell64");
            this.tableCell65 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell65");
            this.tableCell66 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell66");
            this.tableCell67 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell67");
            this.tableCell68 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell68");
            this.tableCell69 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell69");
            this.label7 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label7");
            this.Detail3 = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail3");
            this.GroupHeader3 = initializer.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader3");
            this.GroupFooter2 = initializer.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("GroupFooter2");
            this.label1 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
            this.table6 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table6");
            this.tableRow40 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow40");
            this.tableCell18 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell18");
            this.tableCell93 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell93");
            this.table4 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table4");
            this.label21 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label21");
            this.label11 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label11");
            this.tableRow10 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow10");
            this.tableRow38 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow38");
            this.tableCell17 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell17");
            this.tableCell91 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell91");
            this.tableCell92 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell92");
            this.tableCell94 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell94");
            this.tableCell95 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell95");
            this.label13 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label13");
            this.label14 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label14");
            this.PrimaSeleccionadaRCC = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("PrimaSeleccionadaRCC");
            this.Detail5 = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail5");
            this.label15 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label15");
            this.label8 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label8");
            this.label9 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label9");
            this.table5 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table5");
            this.tableRow28 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow28");
            this.tableRow33 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow33");
            this.tableRow34 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow34");
            this.tableRow35 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow35");
            this.tableRow36 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow36");
            this.tableRow37 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow37");
            this.tableCell52 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell52");
            this.tableCell55 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell55");
            this.tableCell70 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell70");
            this.tableCell71 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell71");
            this.tableCell72 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell72");
            this.tableCell73 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell73");
            this.tableCell74 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell74");
            this.tableCell75 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell75");
            this.tableCell76 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell76");
            this.tableCell77 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell77");
            this.tableCell78 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell78");
            this.tableCell79 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell79");
            this.tableCell80 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell80");
            this.tableCell81 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell81");
            this.tableCell82 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell82");
            this.tableCell83 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell83");
            this.tableCell84 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell84");
            this.tableCell85 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell85");
            this.tableCell86 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell86");
            this.tableCell87 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell87");
            this.tableCell88 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell88");
            this.tableCell89 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell89");
            this.tableCell90 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell90");
            this.Detail4 = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail4");
            this.label18 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label18");
            this.richText8 = initializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("richText8");
            this.richText7 = initializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("richText7");
            this.richText5 = initializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("richText5");
            this.Detail6 = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail6");
            this.richText9 = initializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("richText9");
            this.label17 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label17");
            this.Detail7 = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail7");
            this.richText10 = initializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("richText10");
            this.label19 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label19");
            this.GroupHeader4 = initializer.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader4");
            this.VerticalDetail1 = initializer.GetControl<DevExpress.XtraReports.UI.VerticalDetailBand>("VerticalDetail1");
            this.DetailReport1 = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("DetailReport1");
            this.GroupFooter3 = initializer.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("GroupFooter3");
            this.label10 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label10");
            this.label6 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label6");
            this.table9 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table9");
            this.tableRow56 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow56");
            this.tableRow57 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow57");
            this.tableCell98 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell98");
            this.tableCell104 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell104");
            this.tableCell100 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell100");
            this.tableCell101 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell101");
            this.Detail1 = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail1");
            this.table10 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table10");
            this.tableRow58 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow58");
            this.tableCell103 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell103");
            this.tableCell99 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell99");
            this.tableCell102 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell102");
            this.label12 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label12");
            this.label24 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label24");
            this.label25 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label25");
            this.GroupHeader5 = initializer.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader5");
            this.VerticalDetail2 = initializer.GetControl<DevExpress.XtraReports.UI.VerticalDetailBand>("VerticalDetail2");
            this.VerticalHeader1 = initializer.GetControl<DevExpress.XtraReports.UI.VerticalHeaderBand>("VerticalHeader1");
            this.label26 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label26");
            this.table11 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table11");
            this.tableRow66 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow66");
            this.tableRow67 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow67");
            this.tableRow68 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow68");
            this.tableRow69 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow69");
            this.tableRow70 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow70");
            this.tableRow71 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow71");
            this.tableRow72 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow72");
            this.tableRow73 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow73");
            this.tableCell106 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell106");
            this.tableCell110 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell110");
            this.tableCell114 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell114");
            this.tableCell118 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell118");
            this.tableCell120 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell120");
            this.tableCell122 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell122");
            this.tableCell124 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell124");
            this.tableCell126 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell126");
            this.table8 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table8");
            this.tableRow55 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow55");
            this.tableRow59 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow59");
            this.tableRow60 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow60");
            this.tableRow61 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow61");
            this.tableRow62 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow62");
            this.tableRow63 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow63");
            this.tableRow64 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow64");
            this.tableRow65 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow65");
            this.tableCell96 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell96");
            this.tableCell105 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell105");
            this.tableCell107 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell107");
            this.tableCell109 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell109");
            this.tableCell111 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell111");
            this.tableCell113 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell113");
            this.tableCell115 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell115");
            this.tableCell117 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell117");
            this.GroupHeader6 = initializer.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader6");
            this.VerticalDetail3 = initializer.GetControl<DevExpress.XtraReports.UI.VerticalDetailBand>("VerticalDetail3");
            this.DetailReport = initializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("DetailReport");
            this.label27 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label27");
            this.label28 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label28");
            this.label29 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label29");
            this.table1 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table1");
            this.tableRow1 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow1");
            this.tableRow2 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow2");
            this.tableCell1 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell1");
            this.tableCell2 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell2");
            this.tableCell11 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell11");
            this.tableCell4 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell4");
            this.tableCell5 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell5");
            this.Detail8 = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail8");
            this.GroupFooter4 = initializer.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("GroupFooter4");
            this.table13 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table13");
            this.tableRow3 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow3");
            this.tableCell6 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell6");
            this.tableCell14 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell14");
            this.tableCell9 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell9");
            this.tableCell10 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell10");
            this.label30 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label30");
            this.tableCell136 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell136");
            this.jsonDataSource = initializer.GetDataSource<DevExpress.DataAccess.Json.JsonDataSource>("jsonDataSource");
            this.crossTabGeneralStyle1 = initializer.GetStyle("crossTabGeneralStyle1");
            this.crossTabHeaderStyle1 = initializer.GetStyle("crossTabHeaderStyle1");
            this.crossTabDataStyle1 = initializer.GetStyle("crossTabDataStyle1");
            this.crossTabTotalStyle1 = initializer.GetStyle("crossTabTotalStyle1");
        }
    }
}
