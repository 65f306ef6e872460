/*
 * Holds one credit sale line in private fields exposed through properties that only read or write
 * them, with no validation.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class LayoutRedecardCredito
    {
        /// <summary>
        /// Each backing field maps one to one onto the property of the same name below, so they
        /// behave like auto-properties.
        /// </summary>
        private int _TipoRegistro;
        private int _NroPv;
        private int _NroRv;
        private DateTime _DataNsu;
        /// <summary>
        /// Zeros is an int here but a string in LayoutRedecardCredito12, so a padding value such as
        /// "000" becomes 0 here and keeps its text form there.
        /// </summary>
        private int _Zeros;
        /// <summary>
        /// Gross, tip, discount and net amounts are stored separately as decimal, and nothing here
        /// checks that they add up.
        /// </summary>
        private decimal _ValorNsu;
        private decimal _ValorGorjeta;
        private string _NroCartao;
        private string _Status;
        /// <summary>
        /// NumeroNsu is a long, so NSU numbers beyond the int range still fit.
        /// </summary>
        private long _NumeroNsu;
        private string _NumeroReferencia;
        private decimal _ValorDesconto;
        private string _NroAutorizacao;
        /// <summary>
        /// Hora is an int, so a time written as 093015 is stored as 93015 and needs padding to six
        /// digits to read it back.
        /// </summary>
        private int _Hora;
        private string _Bilhete4;
        private string _TipoCaptura;
        private decimal _ValorLiquido;
        private string _Terminal;
        private string _Sigla;
        private string _Bandeira;

        public int TipoRegistro { get => _TipoRegistro; set => _TipoRegistro = value; }
        public int NroPv { get => _NroPv; set => _NroPv = value; }
        public int NroRv { get => _NroRv; set => _NroRv = value; }
        public DateTime DataNsu { get => _DataNsu; set => _DataNsu = value; }
        public int Zeros { get => _Zeros; set => _Zeros = value; }
        public decimal ValorNsu { get => _ValorNsu; set => _ValorNsu = value; }
        public decimal ValorGorjeta { get => _ValorGorjeta; set => _ValorGorjeta = value; }
        public string NroCartao { get => _NroCartao; set => _NroCartao = value; }
        public string Status { get => _Status; set => _Status = value; }
        public long NumeroNsu { get => _NumeroNsu; set => _NumeroNsu = value; }
        public string NumeroReferencia { get => _NumeroReferencia; set => _NumeroReferencia = value; }
        public decimal ValorDesconto { get => _ValorDesconto; set => _ValorDesconto = value; }
        public string NroAutorizacao { get => _NroAutorizacao; set => _NroAutorizacao = value; }
        public int Hora { get => _Hora; set => _Hora = value; }
        public string Bilhete4 { get => _Bilhete4; set => _Bilhete4 = value; }
        public string TipoCaptura { get => _TipoCaptura; set => _TipoCaptura = value; }
        public decimal ValorLiquido { get => _ValorLiquido; set => _ValorLiquido = value; }
        public string Terminal { get => _Terminal; set => _Terminal = value; }
        public string Sigla { get => _Sigla; set => _Sigla = value; }
        public string Bandeira { get => _Bandeira; set => _Bandeira = value; }
    }
}
