/*
 * Holds one impressora record for an empresa and revenda: description, loja, serial, model data
 * and counter values. Its property names are lower camelCase, unlike most models here.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class faturamentoImpressoraFiscalModels
    {
        public int empresa { get; set; }
        public int revenda { get; set; }
        public int impressora { get; set; }
        public string descricaoImpressora { get; set; }
        public int loja { get; set; }
        public string numeroSerie { get; set; }
        /// <summary>
        /// Nullable ints and dates use null for "no value", which is distinct from zero.
        /// </summary>
        public int? codFiscalOperacaoIsento { get; set; }
        public int? codFiscalOperacaoSubTrib { get; set; }
        public string modeloImpressora { get; set; }
        public string marcaImpressora { get; set; }
        public string codNacionalIdentificacaoECF { get; set; }
        public string tipoECF { get; set; }
        public string versaoSoftwareBasicoECF { get; set; }
        public DateTime? dataHoraSBECF { get; set; }
        /// <summary>
        /// A nullable char, so it holds at most one character.
        /// </summary>
        public char? letraMFAdicional { get; set; }
        public int? valGrandeTotalECF { get; set; }
        public int? numeroCRO { get; set; }
        public int? creducoesZ { get; set; }
        public int? vendaBruta { get; set; }
    }
}
