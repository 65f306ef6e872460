/*
 * Defines the extra information for a part. PecaOutrasInformacoesModel gathers alternative items,
 * a text block, kit components, suppliers with a visibility flag, and locations. ItensDoKitModel
 * inherits Kit from KitsBaseModel, so each component row records its kit number.
 * ItensAlternativosModel is a separate row type that carries its own Revenda.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class ItensDoKitModel : KitsBaseModel
    {
        [MaxLength(20)]
        public string ItemEstoquePublico { get; set; }

        public double Quantidade { get; set; }

        public double? Disponivel { get; set; }

        public double Preco { get; set; }

        public int CodigoEstoque { get; set; }
    }

    public class ItensAlternativosModel
    {
        /// <summary>
        /// Required on an int never fails, so a missing Revenda simply reads 0.
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        [MaxLength(20)]
        
        public string ItemEstoquePublico { get; set; }

        public double? Disponivel { get; set; }

        public double Preco { get; set; }

        /// <summary>
        /// Referencia is capped at three characters, while ItemEstoquePublico allows twenty.
        /// </summary>
        [MaxLength(3)]        
        public string Referencia { get; set; }

        public int CodigoEstoque { get; set; }

        public string DesItemEstoque { get; set; }

        public string Marca { get; set; }

        public string UtilizacaoItem { get; set; }
    }

    public class KitsBaseModel
    {
        public int Kit { get; set; }
    }

    public class PecaOutrasInformacoesModel
    {
        public List<ItensAlternativosModel> ItensAlternativos { get;set;}

        public string TextoItens { get; set; }

        public List<ItensDoKitModel> ItensKit { get; set; }

        public List<PecItemFornecedorModel> Fornecedores { get; set; }

        public bool FornecedoresInvisivel { get; set; }

        public PecItemRevendaLocalizacoesModel Localizacoes { get; set; }

    }


}
