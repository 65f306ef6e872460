/*
 * Holds a product's string ids, PartNumber, descriptions, brand id and name, and a list of
 * FraProdutoEspecificacao entries; Especificacoes stays null until it is assigned, so check it
 * before iterating.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Tordavo
{
    public class TordavoProduto
    {
        public string Id { get; set; }
        public string PartNumber { get; set; }
        public List<FraProdutoEspecificacao> Especificacoes { get; set; }
        public string Descricao { get; set; }
        public string ProdutoId { get; set; }
        public string AplicacaoResumo { get; set; }
        public string MarcaId { get; set; }
        public string MarcaNome { get; set; }
    }
}
