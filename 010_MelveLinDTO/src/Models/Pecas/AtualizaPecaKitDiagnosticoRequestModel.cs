/*
 * Carries kit-part data. SubstituicaoPecasPecPecasKitModel adds KitR, QuantidadeR and ItemR to the
 * inherited kit-part members. AtualizaPecaKitRequest adds a quantity, a unit value and a
 * coefficient to the inherited kit key. The ObterListaKitPecasDiagnostico pair is a query by kit,
 * company and resale together with the row it returns, and Column attributes tie each property to
 * a column name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Schema = System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class SubstituicaoPecasPecPecasKitModel : PecPecasKitModel
    {
        #region Propriedades        
       
        /// <summary>
        /// KitR and QuantidadeR are nullable, so an absent value stays null, while ItemR is a plain
        /// int and reads as 0 when not set.
        /// </summary>
        public int? KitR { get; set; }

        public decimal? QuantidadeR { get; set; }
        public int ItemR { get; set; }

        #endregion

    }
    public class AtualizaPecaKitRequest : PecPecasKitBaseModel
    {
        #region Propriedades

        /// <summary>
        /// Quantidade is a non-nullable double and can never be null, so [Required] does not tell
        /// an omitted value apart from 0.
        /// </summary>
        [Required]
        [Schema.Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        [Schema.Column("VAL_UNITARIO")]
        public double? ValUnitario { get; set; }

        [Schema.Column("COEFICIENTE")]
        public double? Coeficiente { get; set; }
        #endregion
    }
    public class ObterListaKitPecasDiagnosticoRequestModel
    {
        #region Propriedades

        /// <summary>
        /// Range is inclusive: 0 through 99999 passes, while 100000 or -1 fails with the message
        /// shown.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Schema.Column("KIT")]
        public int Kit { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Schema.Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Schema.Column("REVENDA")]
        public int Revenda { get; set; }

        #endregion
    }
    public class ObterListaKitPecasDiagnosticoResponseModel
    {
        #region Propriedades

        [Schema.Column("EMPRESA")]
        public int Empresa { get; set; }

        [Schema.Column("ITEM_PUBLICO")]
        public int ItemPublico { get; set; }

        [Schema.Column("PK_KIT")]
        public int PkKit { get; set; }

        [Schema.Column("PK_ITEM_ESTOQUE")]
        public int PkItemEstoque { get; set; }

        [Schema.Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }

        [Schema.Column("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }

        [Schema.Column("ITEM_EDICAO")]
        public string ItemEdicao { get; set; }

        [Schema.Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }

        /// <summary>
        /// The current public price comes back as a string, not as a number.
        /// </summary>
        [Schema.Column("PRECO_PUBLICO_ATUAL")]
        public string PrecoPublicoAtual { get; set; }

        #endregion
    }
}
