using System.Globalization;

namespace MelveLin.Infra.Utils
{
    /// <summary>
    /// A date built the way the desktop system did (EncodeDate/EncodeDateTime, StrToDate): from
    /// day, month and year (and time), from the year alone (1 January), or from a text read in a
    /// culture ("pt-BR" when none is given) or in an exact format ("yyyyMMddTHHmmss"). An empty
    /// text gives no date: ToDateTimeNullable() is null and ToDateTime() DateTime.MinValue. A day
    /// that does not exist (31/02) or a text that is no date throws.
    /// </summary>
    public class DateTimeBeltaro
    {
        private static readonly CultureInfo CulturaPadrao = CultureInfo.GetCultureInfo("pt-BR");

        private readonly DateTime? data;

        public DateTimeBeltaro(int dia, int mes, int ano) : this(dia, mes, ano, 0, 0, 0)
        {
        }

        public DateTimeBeltaro(int dia, int mes, int ano, int horas, int minutos, int segundos)
        {
            data = new DateTime(ano, mes, dia, horas, minutos, segundos);
        }

        /// <summary>
        /// 1 January of the year.
        /// </summary>
        public DateTimeBeltaro(int year) : this(1, 1, year)
        {
        }

        public DateTimeBeltaro(DateTime data)
        {
            this.data = data;
        }

        /// <summary>
        /// The date as the format keeps it: new DateTimeBeltaro(agora, "dd-MM-yyyy") drops the time.
        /// </summary>
        public DateTimeBeltaro(DateTime data, string formato)
        {
            this.data = DateTime.ParseExact(data.ToString(formato, CultureInfo.InvariantCulture), formato, CultureInfo.InvariantCulture);
        }

        public DateTimeBeltaro(string texto) : this(texto, "pt-BR")
        {
        }

        /// <summary>
        /// culturaOuFormato is a culture name ("pt-Br", "en-US") or else an exact date format.
        /// </summary>
        public DateTimeBeltaro(string texto, string culturaOuFormato)
        {
            if (string.IsNullOrWhiteSpace(texto))
                return;

            var cultura = Cultura(culturaOuFormato);
            bool lido = cultura != null
                ? DateTime.TryParse(texto.Trim(), cultura, DateTimeStyles.None, out var valor)
                : DateTime.TryParseExact(texto.Trim(), culturaOuFormato, CultureInfo.InvariantCulture, DateTimeStyles.None, out valor);

            if (!lido)
                throw new FormatException("'" + texto + "' não é uma data válida.");

            data = valor;
        }

        private static CultureInfo Cultura(string nome)
        {
            if (string.IsNullOrWhiteSpace(nome))
                return CulturaPadrao;

            try
            {
                return CultureInfo.GetCultureInfo(nome.Trim(), predefinedOnly: true);
            }
            catch (CultureNotFoundException)
            {
                return null;
            }
        }

        public DateTime ToDateTime()
        {
            return data ?? DateTime.MinValue;
        }

        public DateTime? ToDateTimeNullable()
        {
            return data;
        }

        /// <summary>
        /// dd/MM/yyyy HH:mm:ss, the pt-BR text that CNPUtils.AddSql reads back; empty without a date.
        /// </summary>
        public override string ToString()
        {
            return data.HasValue ? data.Value.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture) : string.Empty;
        }
    }
}
