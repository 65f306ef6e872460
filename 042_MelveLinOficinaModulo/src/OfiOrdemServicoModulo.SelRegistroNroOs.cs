using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Busca o NroOs da OfiOrdemServico pela chave, de qualquer situação
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        public static SelRegistro SelRegistroNroOsOrdemServico(BuscaSelRegistro pFiltro, int empresa, int revenda)
        {
            SelRegistro pSelRegistro = new SelRegistro();
            // Same lookup as the form with a situation, over every order of the store.
            pSelRegistro.fIndice = 0;
            pSelRegistro.fChaveTipoString = false;
            pSelRegistro.fCampoChave = "Ordem de Serviço";
            pSelRegistro.fCommandText = @"   SELECT
                                        NRO_OS
                                    FROM
                                        OFI_ORDEM_SERVICO
                                    WHERE
                                        EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                    ORDER BY
                                        NRO_OS";

            pSelRegistro.Parameters = new { Empresa = empresa, Revenda = revenda };
            pSelRegistro.Colunas = new string[] { "Ordem de Serviço" };
            pSelRegistro.fSelecionados = pFiltro.Selecionados;
            pSelRegistro.execute();
            return pSelRegistro;
        }
    }
}
