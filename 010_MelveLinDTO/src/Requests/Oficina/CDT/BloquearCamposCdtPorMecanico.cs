/*
 * Carries per-field boolean flags in Liberado and Leitura pairs, adding the service, value,
 * description and OS fields to the hour-field flags inherited from
 * BloquearCamposHoraCdTPorMecanico. Each pair is two independent bools, both false unless set, so
 * any of the four combinations can be sent.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class BloquearCamposCdtPorMecanico : BloquearCamposHoraCdTPorMecanico
    {
        public bool ModeloServicoLiberado { get; set; }

        public bool ModeloServicoLeitura { get; set; }

        public bool MaodeobraLiberado { get; set; }

        public bool MaodeoobraLeitura { get; set; }

        public bool AdicionalLiberado { get; set; }

        public bool AdicionalLeitura { get; set; }

        public bool SecaoLiberado { get; set; }

        public bool SecaoLeitura { get; set; }

        public bool DescricaoLiberado { get; set; }

        public bool DescricaoLeitura { get; set; }

        public bool NroOsLiberado { get; set; }

        public bool NroOsLeitura { get; set; }

        public bool TipoServicoLiberado { get; set; }

        /// <summary>
        /// Pairs with TipoServicoLiberado even though its name has Aux.
        /// </summary>
        public bool TipoServicoAuxLeitura { get; set; }

        public bool TipoHoraLiberado { get; set; }

        public bool TipoHoraLeitura { get; set; }

        public bool HoraCobradaLiberado { get; set; }

        public bool HoraCobradaLeitura { get; set; }

        public bool ValorLiberado { get; set; }

        public bool ValorLeitura { get; set; }

        public bool ObsMecanicoLiberado { get; set; }

        public bool ObsMecanicoLeitura { get; set; }

        public bool TprLiberado { get; set; }

        public bool TprLeitura { get; set; }

        public bool ManterAbertoLiberado { get; set; }

        public bool ManterAbertoLeitura { get; set; }

        /// <summary>
        /// The only flag here without a Leitura partner.
        /// </summary>
        public bool SolicitacaoLiberada { get; set; }
    }
}
