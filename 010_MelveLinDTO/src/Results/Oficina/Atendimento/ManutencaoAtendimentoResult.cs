/*
 * Service-call summary extending IdentificadorBaseAtendimentoModel with contact, situation,
 * vehicle, client, optional order, quote and mileage, and two flags. TipoAtendimento is derived
 * from three string flags, and its setter ignores any value assigned to it.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.Enums;
using System;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoResult : IdentificadorBaseAtendimentoModel
    {
        public long Contato { get; set; }
        public int Situacao { get; set; }
        public string DescricaoSituacao { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public int? NroOS { get; set; }
        public long? NroOrcamento { get; set; }
        public long? Kilometragem { get; set; }

        public string ServicoExterno { get; set; }
        public string ServicoInterno { get; set; }
        public string ServicoGarantia { get; set; }
        /// <summary>
        /// Checks ServicoExterno, then ServicoInterno, then ServicoGarantia, returning the
        /// description of the first one equal to "S"; if both external and warranty are "S",
        /// Externo wins. Empty when none is "S".
        /// </summary>
        public string TipoAtendimento
        {
            get
            {
                if (!String.IsNullOrEmpty(ServicoExterno) && ServicoExterno == "S")
                {
                    return TipoAtendimentoAutoshopEnum.Externo.ObterDescricao();
                }
                else if (!String.IsNullOrEmpty(ServicoInterno) && ServicoInterno == "S")
                {
                    return TipoAtendimentoAutoshopEnum.Interno.ObterDescricao();
                }
                else if (!String.IsNullOrEmpty(ServicoGarantia) && ServicoGarantia == "S")
                {
                    return TipoAtendimentoAutoshopEnum.Garantia.ObterDescricao();
                }
                return String.Empty;
            }
            // The setter discards the value, so assigning this property has no effect and the
            // getter keeps following the three flags.
            set
            {
                
            }
        }
        public string TipoServicoOS { get; set; }
        public bool IntegracaoBeltaroPromoAtiva { get; set; }
        public bool PossuiItemSemEstoque { get; set; }
    }
}
