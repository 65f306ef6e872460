/*
 * Holds one bool, PainelGrupoManutencaoVisivel, and eleven text values. IndexZeroCondicaoUso,
 * IndexUmCondicaoUso and IndexDoisCondicaoUso are separate properties rather than a collection, so
 * adding another entry needs another property.
 */
namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class InicializaTelaDistribuicaoContatosModel
    {
        public bool PainelGrupoManutencaoVisivel { get; set; }

        public string TituloCondicaoUso { get; set; }

        public string IndexZeroCondicaoUso { get; set; }

        public string IndexUmCondicaoUso { get; set; }

        public string IndexDoisCondicaoUso { get; set; }

        public string CheckboxPorKmTitulo { get; set; }

        public string CheckboxKmPendenteTitulo { get; set; }

        public string AbaAtualizaKmTitulo { get; set; }

        public string GridContatosChassiTitulo { get; set; }

        public string CheckboxContatosTitulo { get; set; }

        public string PainelVeiculoTitulo { get; set; }

        public string CheckboxClientesNuncaTitulo { get; set; }
    }
}
