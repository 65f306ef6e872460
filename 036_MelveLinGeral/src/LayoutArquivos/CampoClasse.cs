/*
 * Describes one field of a file layout, with its position, size, decimals, alignment, padding and
 * foreign-key column names, and translates its raw Valor through a list of De to Para references.
 * ValorDePara tests every entry in DePara and takes the first whose De matches the value, or whose
 * De is "NULL" when IsNull is set. It returns that entry's Para and records the entry's origin in
 * OrigemPara. With no match, Valor comes back unchanged and OrigemPara is set to Valor.
 * Identificacao and Referencia are small holders that are fixed once constructed.
 */
namespace MelveLin.Geral.LayoutArquivos
{
    using MelveLin.Geral.LayoutArquivos.Enums;
    using MelveLin.Utils.CNPComponentes;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Identificacao
    {
        public int Inicio { get; init; }
        public int Fim { get; init; }
        public string Conteudo { get; init; }
        public Identificacao(int inicio, int fim, string conteudo)
        {
            Inicio = inicio;
            Fim = fim;
            Conteudo = conteudo;
        }
    }
    /// <summary>
    /// One translation entry: De is compared as text with the field value, and Origem decides
    /// whether Para is returned as it is or as its text.
    /// </summary>
    public class Referencia
    {
        public object De { get; init; }
        public object Para { get; init; }
        public TipoOrigem Origem { get; init; }
        public Referencia(object de, object para, TipoOrigem origem)
        {
            De = de;
            Para = para;
            Origem = origem;
        }
    }

    public class Campo
    {

        public string Nome { get; set; }
        public TipoCampo Tipo { get; set; }
        public string FormatoData { get; set; }
        public int Inicio { get; set; }
        public int Tamanho { get; set; }
        public int Decimais { get; set; }
        public TipoAlinhamento Alinhamento { get; set; }
        public char? Preencher { get; set; }
        public char CaracterPreencher { get; set; }
        public string SeparadorDecimal { get; set; }
        public string Padrao { get; set; }
        public List<Referencia> DePara { get; set; }
        public bool TiraBrancos { get; set; }
        public bool TiraCaracterEspeciais { get; set; }
        public string Condicionante { get; set; }
        public bool Converter { get; set; }
        public string CampoTabela { get; set; }
        public bool ChaveEstrangeiraCliente { get; set; }
        public bool ChaveEstrangeiraPeca { get; set; }
        public string TipoConversao { get; set; }
        public bool AcumularAtualizacao { get; set; }
        public bool TemDividido { get; set; }
        public string TabelaChaveEstrangeira { get; set; }
        public string CampoChaveF1 { get; set; }
        public string CampoChaveF2 { get; set; }
        public string CampoChaveF3 { get; set; }
        public string CampoChaveP1 { get; set; }
        public string CampoChaveP2 { get; set; }
        public string CampoChaveP3 { get; set; }
        public char? Separador { get; set; }
        /// <summary>
        /// The raw value that ValorDePara translates. It is compared with each reference's De
        /// through ToString.
        /// </summary>
        public object Valor { get; set; }
        /// <summary>
        /// Lets a reference whose De is "NULL" match. UpdateResult clears it on any match, so a
        /// translated field no longer counts as null.
        /// </summary>
        public bool IsNull { get; set; }
        /// <summary>
        /// Written by every ValorDePara call, so it always reflects the most recent translation.
        /// </summary>
        public TipoOrigem OrigemPara { get; set; }


        public Campo()
        {
            // Starting with an empty list lets ValorDePara run on a field with no references and
            // simply return Valor.
            DePara = new List<Referencia>();
        }

        public object ValorDePara()
        {
            // Reset first so that an origin from an earlier call does not remain when nothing
            // matches now.
            OrigemPara = TipoOrigem.Valor;
            var result = Valor;
            // All references are tested but only the first match is used, so later duplicates of
            // the same De have no effect. For example, with Valor "1" and entries ("1","A") then
            // ("1","B"), the result is "A".
            var canUpdateResult = DePara.Where(referencia => this.ShouldUpdateResult(referencia)).ToList();
            if (canUpdateResult.IsAny())
            {
                result = this.UpdateResult(canUpdateResult.First());
                this.OrigemPara = canUpdateResult.First().Origem;
            }

            return result;
        }
        private bool ShouldUpdateResult(Referencia referencia)
        {
            // A De of "NULL" in any case matches fields marked IsNull. Otherwise the texts must
            // match exactly, case included. A null Valor matches no De text.
            var isReferenceNull = referencia.De.ToString().ToUpper() == "NULL";
            var isReferenceEqualResult = referencia.De.ToString() == this.Valor?.ToString();
            return isReferenceNull && this.IsNull || isReferenceEqualResult;
        }
        /// <summary>
        /// With origin Valor, Para is returned as the same object. Any other origin returns
        /// Para.ToString(), so a numeric Para 5 becomes "5".
        /// </summary>
        private object UpdateResult(Referencia referencia)
        {
            this.IsNull = false;
            if (referencia.Origem == TipoOrigem.Valor)
            {
                return referencia.Para;
            }
            return referencia.Para.ToString();
        }
    }
}
