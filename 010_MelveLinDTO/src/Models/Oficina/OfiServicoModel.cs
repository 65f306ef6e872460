/*
 * Flat service record with company, service number, labour and model codes, time unit, unit price,
 * tax codes and status flags. Amounts use decimal, and the single-letter flags are nullable chars,
 * so an absent flag stays null instead of '\0'. It is the new-data half of
 * OfiServicoEstruturaUpdateModel and the base of OfiServicoTtrModel.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiServicoModel
    {
        public int Empresa { get; set; }
        public int Servico { get; set; }
        public string MaoDeObra { get; set; }
        public string ModeloServico { get; set; }
        public decimal UnidadeTempo { get; set; }
        public decimal ValorUnitario { get; set; }
        public string Descricao { get; set; }
        public int TipoRequisicao { get; set; }
        public char? AcrescimoDesconto { get; set; }
        public int CategoriaServico { get; set; }
        public int CodigoTributacao { get; set; }
        public string CodMunicipal { get; set; }
        public char? Situacao { get; set; }
        public DateTime? DtaSituacao { get; set; }
        public char? Montadora { get; set; }
        public char? Ativo { get; set; }
        public string ScaDesProduto { get; set; }
        public string ScaDesSerie { get; set; }
    }
}
