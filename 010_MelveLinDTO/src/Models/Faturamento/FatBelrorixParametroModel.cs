/*
 * Groups parameter values such as Empresa, Revenda, Codigo, Departamento, CondicaoPagamento,
 * Banco, Grupo and Categoria. Every numeric property is nullable, so an unset value stays null
 * instead of becoming zero, and none carries a validation attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatBelrorixParametroModel
    {
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public int? Codigo { get; set; }
        public string DescCodigo { get; set; }
        public string TipoTransacao { get; set; }
        public int? Departamento { get; set; }
        public int? CondicaoPagamento { get; set; }
        public int? Banco { get; set; }
        public string Marca { get; set; }
        public int? Grupo { get; set; }
        public string GrupoDesconto { get; set; }
        public int? Categoria { get; set; }
    }
}
