/*
 * Links Empresa, Revenda and a long Contato to optional Cliente, ClienteServico, EndNFPeca,
 * EndNFServico and EndNFVeiculo numbers, with no validation.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerEnderecoEmissaoNfModel

    {

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int? Cliente { get; set; }
        public int? ClienteServico { get; set; }
        public int? EndNFPeca { get; set; }
        public int? EndNFServico { get; set; }
        public int? EndNFVeiculo { get; set; }
    }
}
