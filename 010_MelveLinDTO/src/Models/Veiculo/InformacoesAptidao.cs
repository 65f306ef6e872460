/*
 * Groups five parts of an aptitude result under camelCase property names;
 * comunicacaoComDetranFalhou is a nullable bool, so an unknown outcome stays null.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesAptidao
    {
        public AutorizacaoTranferencia autorizacaoTransferencia { get; set; }
        public bool? comunicacaoComDetranFalhou { get; set; }
        public Diagnostico diagnostico { get; set; }
        public InformacoesDebitos informacoesDebitos { get; set; }
        public Veiculo veiculo { get; set; }

    }



}
