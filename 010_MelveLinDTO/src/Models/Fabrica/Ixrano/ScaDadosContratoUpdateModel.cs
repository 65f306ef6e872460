/*
 * Builds a contract update record from two inputs: the new field values and the base model of the
 * record as it stood.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaDadosContratoUpdateModel : ScaDadosContratoModel
    {
        public string OriginalChassi { get; set; }

        /// <summary>
        /// The constructor reads registroOriginal.Chassi into OriginalChassi, then copies each
        /// contract field from registroBase. This keeps both the old and new chassis available when
        /// Chassi itself changes. A property later added to ScaDadosContratoModel is not copied
        /// unless it is also listed here, so it keeps its default. A null argument throws when it
        /// is first dereferenced.
        /// </summary>
        public ScaDadosContratoUpdateModel(ScaDadosContratoModel registroBase, ScaDadosContratoBaseModel registroOriginal)
        {
            OriginalChassi = registroOriginal.Chassi;

            Chassi = registroBase.Chassi;
            ContractNumber = registroBase.ContractNumber;
            FinalDate = registroBase.FinalDate;
            FinalKm = registroBase.FinalKm;
            CurrentSituation = registroBase.CurrentSituation;
            ContractType = registroBase.ContractType;
            ChargeType = registroBase.ChargeType;
            FlagLocal = registroBase.FlagLocal;
            TipoContrato = registroBase.TipoContrato;
            HomeDealer = registroBase.HomeDealer;
            HomeDealerName = registroBase.HomeDealerName;
            HomeDealerShortName = registroBase.HomeDealerShortName;
            DiscountId = registroBase.DiscountId;
            DiscountIdDescr = registroBase.DiscountIdDescr;
            DiscountType = registroBase.DiscountType;
            DiscountTypeDescr = registroBase.DiscountTypeDescr;
            DiscountValue = registroBase.DiscountValue;
            DealerId = registroBase.DealerId;
            Emails = registroBase.Emails;
        }
    }
}
