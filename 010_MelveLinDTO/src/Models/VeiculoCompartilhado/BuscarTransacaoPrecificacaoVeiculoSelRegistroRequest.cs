/*
 * Search request that adds Empresa, EmpresaVeiculo, Revenda, Usuario, Cliente and a string Veiculo
 * to the members inherited from BuscaSelRegistro.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class BuscarTransacaoPrecificacaoVeiculoSelRegistroRequest : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        /// <summary>
        /// EmpresaVeiculo is kept separate from Empresa, so the vehicle's company can differ from
        /// the requesting one.
        /// </summary>
        public int EmpresaVeiculo { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Cliente { get; set; }
        public string Veiculo { get; set; }
    }
}
