/*
 * Holds four bool settings for the counter service screen; each reads false until it is set.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class ConfiguracaoAtendimentoBalcaoModel
    {
        public bool RevendaUsaAutoBusca { get; set; }

        public bool UsaParametrosOficina { get; set; }

        public bool MostraVeiculos { get; set; }

        public bool UtilizaRIMDrabetix { get; set; }
    }
}
