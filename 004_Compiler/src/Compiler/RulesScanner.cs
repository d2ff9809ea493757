/*
 * Turns rule source text into token codes, one per yylex call, starting from the offset given to
 * SetSource and skipping whitespace before each token. Identifiers are checked against the keyword
 * table, numbers become int or float values, quoted text keeps its quotes, and operators are
 * matched two characters before one. Errors from the scanner and from the parser both land in one
 * list, which SetSource empties and LeerError returns as is.
 */
using System.Collections.Generic;
using System.Globalization;
using QUT.Gppg;

namespace Compiler
{
    /// <summary>
    /// Analizador léxico de las reglas, escrito a mano. Entrega a RulesParser los códigos de Token
    /// con un LexValue nuevo por token, porque las acciones del parser modifican esos valores, y
    /// junta los mensajes de error del scanner y del parser.
    /// </summary>
    internal class RulesScanner : AbstractScanner<LexValue, LexLocation>
    {
        /// <summary>
        /// Lookup is case-sensitive, so 'If' or 'TRUE' scan as NAME.
        /// </summary>
        private static readonly Dictionary<string, Token> palabras = new Dictionary<string, Token>
        {
            { "function", Token.FUNCTION }, { "if", Token.IF }, { "else", Token.ELSE },
            { "return", Token.RETURN }, { "true", Token.TRUE }, { "false", Token.FALSE }
        };

        // Los de dos caracteres se prueban antes que los de uno.
        private static readonly Dictionary<string, Token> operadores = new Dictionary<string, Token>
        {
            { "==", Token.EQ }, { "!=", Token.NE }, { "<=", Token.LE }, { ">=", Token.GE },
            { "&&", Token.AND }, { "||", Token.OR }, { "<", Token.LT }, { ">", Token.GT },
            { "!", Token.NOT }, { "+", Token.PLUS }, { "-", Token.MINUS }, { "*", Token.MULT },
            { "/", Token.DIVIDE }, { "(", Token.LPAREN }, { ")", Token.RPAREN }, { "{", Token.BLOCKOPEN },
            { "}", Token.BLOCKCLOSE }, { ";", Token.SEMICOLON }, { ",", Token.COMMA }, { ".", Token.DOT },
            { "=", Token.ASSIGN }
        };

        private readonly List<string> errores = new List<string>();
        private string fuente = "";
        private int pos;

        /// <summary>
        /// The offset lets scanning start partway into the source; a null source acts as empty
        /// text.
        /// </summary>
        public void SetSource(string source, int offset)
        {
            fuente = source ?? "";
            pos = offset;
            errores.Clear();
        }

        /// <summary>
        /// Returns the live list, not a copy; the next SetSource clears it.
        /// </summary>
        public List<string> LeerError()
        {
            return errores;
        }

        public override int yylex()
        {
            while (pos < fuente.Length && char.IsWhiteSpace(fuente[pos]))
                pos++;
            // Each token, EOF included, gets a fresh LexValue so parser actions never alter a
            // value held for an earlier token.
            yylval = new LexValue();
            if (pos >= fuente.Length)
                return (int)Token.EOF;

            int inicio = pos;
            char c = fuente[pos];
            if (char.IsLetter(c) || c == '_')
            {
                while (pos < fuente.Length && (char.IsLetterOrDigit(fuente[pos]) || fuente[pos] == '_'))
                    pos++;
                string texto = fuente.Substring(inicio, pos - inicio);
                if (palabras.TryGetValue(texto, out Token palabra))
                {
                    if (palabra == Token.TRUE || palabra == Token.FALSE)
                        yylval.BoolValue = palabra == Token.TRUE;
                    return (int)palabra;
                }
                yylval.Name = texto;
                return (int)Token.NAME;
            }
            if (char.IsDigit(c))
            {
                while (pos < fuente.Length && char.IsDigit(fuente[pos]))
                    pos++;
                // A dot counts as a decimal point only when a digit follows: '3.5' is one NUMBER,
                // while '3.x' yields NUMBER 3, DOT, NAME x.
                if (pos + 1 < fuente.Length && fuente[pos] == '.' && char.IsDigit(fuente[pos + 1]))
                {
                    pos++;
                    while (pos < fuente.Length && char.IsDigit(fuente[pos]))
                        pos++;
                }
                string numero = fuente.Substring(inicio, pos - inicio);
                // Un entero que no cabe en int se lee como real.
                if (int.TryParse(numero, NumberStyles.None, CultureInfo.InvariantCulture, out int entero))
                    yylval.IntegerValue = entero;
                else
                    yylval.FloatValue = float.Parse(numero, CultureInfo.InvariantCulture);
                return (int)Token.NUMBER;
            }
            if (c == '\'')
            {
                // There are no escapes and the next quote closes the text, so 'it''s' scans as two
                // STRING tokens.
                int fin = fuente.IndexOf('\'', pos + 1);
                if (fin < 0)
                {
                    yyerror("Texto sin cerrar en la posición {0}", inicio);
                    // Jumping to the end makes the next call return EOF instead of rescanning the
                    // broken text.
                    pos = fuente.Length;
                    return (int)Token.error;
                }
                pos = fin + 1;
                // Conserva las comillas: el parser las quita.
                yylval.StringValue = fuente.Substring(inicio, pos - inicio);
                return (int)Token.STRING;
            }
            // The two-character slice is tried first, so '<=' wins over '<' and '!=' over '!'.
            if (pos + 1 < fuente.Length && operadores.TryGetValue(fuente.Substring(pos, 2), out Token doble))
            {
                pos += 2;
                return (int)doble;
            }
            // The position advances before the lookup so that an invalid character is consumed and
            // the scanner cannot loop on it.
            pos++;
            if (operadores.TryGetValue(c.ToString(), out Token simple))
                return (int)simple;
            yyerror("Carácter no válido '{0}' en la posición {1}", c, inicio);
            return (int)Token.error;
        }

        public override void yyerror(string format, params object[] args)
        {
            // El parser entrega su mensaje ya armado, sin argumentos.
            errores.Add(args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}
