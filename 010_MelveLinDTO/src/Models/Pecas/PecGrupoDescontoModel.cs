/*
 * Discount-group records and the shapes for updating and deleting them. PecGrupoDescontoModel
 * marks Empresa and GrupoDesconto with [Key], which makes a two-part key. The update model carries
 * two GrupoDesconto values, current and new, so the key value itself can change. The delete models
 * carry only key parts, and the UF variant adds a third.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecGrupoDescontoModel
    {
        [Key]
        public Int32 Empresa { get; set; }
        [Key]
        public String GrupoDesconto { get; set; }
        public Decimal PctDesconto { get; set; }
        public Decimal IndiceGarantia { get; set; }
        public Decimal PctDescontoVenda { get; set; }
        public Decimal DescontoAlternativo { get; set; }
        public Decimal PctPrecoPublico { get; set; }
        public String ReferenciaGrupo { get; set; }
        /// <summary>
        /// Nullable, unlike the other percentages, so a row may lack a value for this column and
        /// for IndiceGarantiaBalcao.
        /// </summary>
        public decimal? PctDescMonofasicas { get; set; }
        public decimal? IndiceGarantiaBalcao { get; set; }
    }

    public class GrupoDescontoUpdateModel
    {
        public Int32 Empresa { get; set; }
        public String GrupoDescontoNovo { get; set; }
        public String GrupoDescontoAtual { get; set; }
        public Decimal PctDesconto { get; set; }
        public Decimal IndiceGarantia { get; set; }
        public Decimal PctDescontoVenda { get; set; }
        public Decimal DescontoAlternativo { get; set; }
        public Decimal PctPrecoPublico { get; set; }
        public String ReferenciaGrupo { get; set; }
        public decimal? PctDescMonofasicas { get; set; }
        public decimal? IndiceGarantiaBalcao { get; set; }
    }

    public class DeleteGrupoDescontoModel
    {
        public Int32 Empresa { get; set; }
        public String GrupoDesconto { get; set; }
    }

    /// <summary>
    /// Inherits Empresa and GrupoDesconto, so together with uf it carries the same three parts that
    /// PecGrupoDescontoUfModel marks as its key.
    /// </summary>
    public class DeletarGrupoDescontoUFModel : DeleteGrupoDescontoModel
    {
        public String uf { get; set; }
    }
}
