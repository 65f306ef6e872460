/*
 * Request shapes for the price-policy and margin calls. ItemPoliticaAtualizaRequest carries one
 * Empresa and Usuario with a list of per-item updates, and each update holds an optional
 * PrecoPublico and four optional policy values. CalculaMargemRequest carries the inputs of a
 * margin calculation. PecItemEstoquePoliticaBaseModel has no members and serves as a common base
 * type.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.Pecas.Model
{
    public class PecItemEstoquePoliticaBaseModel
    {

    }

    public class ItemPoliticaAtualizaRequest
    {
        public int Empresa { get; set; }
        public int Usuario { get; set; }
        public List<ItemPoliticaAtualizacao> ItensAtualizacao { get; set; }
        public string EmpresasReplicar { get; set; }
    }


    public class CalculaMargemRequest
    {
        /// <summary>
        /// Range rejects 0, negatives and anything above 999999, so a seven-digit code such as
        /// 1000000 fails validation.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa deve ter um máximo de 6 digitos e ser maior que 0.")]
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? TipoTransacao { get; set; }
        public long? Contato { get; set; }
        public int CodigoCliente { get; set; }
        public int ItemEstoque { get; set; }
        public double? Custo { get; set; }
        public double? Venda { get; set; }
    }

    public class ItemPoliticaAtualizacao
    {
        public int ItemEstoque { get; set; }
        public double? PrecoPublico { get; set; }
        public double? ValorPolitica1 { get; set; }
        public double? ValorPolitica2 { get; set; }
        public double? ValorPolitica3 { get; set; }
        public double? ValorPolitica4 { get; set; }
    }
}
