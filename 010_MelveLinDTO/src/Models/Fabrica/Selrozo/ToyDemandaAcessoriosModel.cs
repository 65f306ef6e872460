/*
 * Defines accessory demand rows identified by Empresa, Revenda, ItemEstoque, Familia and
 * AnoSemana. The base class holds those five keys with their digit limits, and the full model adds
 * three required decimal demand figures. The update model builds itself from a full model for the
 * new values plus a base model for the previous keys. ToyDemandaAcessoriosEstruturaUpdateModel
 * holds exactly those two parts, in the same roles, ready to pass to that constructor.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyDemandaAcessoriosBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("FAMILIA")]
        public int Familia { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("ANO_SEMANA")]
        public int AnoSemana { get; set; }
    }

    public class ToyDemandaAcessoriosModel : ToyDemandaAcessoriosBaseModel
    {
        /// <summary>
        /// Required never fails on a non-nullable decimal, because an unset value is 0 rather than
        /// null, and no Range limits these three figures.
        /// </summary>
        [Required]
        [Column("DEMANDA_SEIS_MESES_PECAS")]
        public decimal DemandaSeisMesesPecas { get; set; }

        [Required]
        [Column("DEMANDA_SEIS_MESES_VEICULOS")]
        public decimal DemandaSeisMesesVeiculos { get; set; }

        [Required]
        [Column("PREVISAO_PROXIMO_MES_VEICULOS")]
        public decimal PrevisaoProximoMesVeiculos { get; set; }
    }

    public class ToyDemandaAcessoriosUpdateModel : ToyDemandaAcessoriosModel
    {
        /// <summary>
        /// Copies each of the five keys twice: the new value from registroBase and the prior value
        /// from registroOriginal into the matching Original property. The three demand figures come
        /// only from registroBase. If either argument is null, a NullReferenceException is thrown.
        /// </summary>
        public ToyDemandaAcessoriosUpdateModel(ToyDemandaAcessoriosModel registroBase, ToyDemandaAcessoriosBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalItemEstoque = registroOriginal.ItemEstoque;
            ItemEstoque = registroBase.ItemEstoque;

            OriginalFamilia = registroOriginal.Familia;
            Familia = registroBase.Familia;

            OriginalAnoSemana = registroOriginal.AnoSemana;
            AnoSemana = registroBase.AnoSemana;

            DemandaSeisMesesPecas = registroBase.DemandaSeisMesesPecas;
            DemandaSeisMesesVeiculos = registroBase.DemandaSeisMesesVeiculos;
            PrevisaoProximoMesVeiculos = registroBase.PrevisaoProximoMesVeiculos;
        }

        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalItemEstoque { get; set; }
        public int OriginalFamilia { get; set; }
        public int OriginalAnoSemana { get; set; }
    }

    public class ToyDemandaAcessoriosEstruturaUpdateModel
    {
        public ToyDemandaAcessoriosModel NovosDadosRegistro { get; set; }
        public ToyDemandaAcessoriosBaseModel IdentificadorRegistro { get; set; }
    }
}
