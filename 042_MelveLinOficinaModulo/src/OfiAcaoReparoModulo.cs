/*
 * Assigns the next repair action number inside one diagnosis and inserts the action under that
 * number. InsereAcao first asks BuscaProximoNumeroAcaoReparo for the highest existing number plus
 * one, counted within the same company, dealer, contact, request and diagnosis. It stores that
 * number on the model, inserts the row and returns the number.
 */
namespace MelveLin.Oficina.Modulo
{
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils;

    public class OfiAcaoReparoModulo : BaseModulo
    {
        private int BuscaProximoNumeroAcaoReparo(OfiAcaoReparoModel acaoModel)
        {
            int nroAcaoMaxima = base.DbContext.ExecuteScalar<int>(
                @"select MAX(NRO_ACAO_REPARO) + 1
                                                    from OFI_ACAO_REPARO
                                                    where EMPRESA = :Empresa
                                                    and REVENDA = :Revenda
                                                    and CONTATO = :Contato
                                                    and NRO_SOLICITACAO = :NroSolicitacao
                                                    and NRO_DIAGNOSTICO = :NroDiagnostico", acaoModel);

            // With actions 1 to 3 already present the query gives 4; a result of 0 falls back to
            // 1, so numbering starts at 1.
            if (nroAcaoMaxima != 0)
            {
                return nroAcaoMaxima;
            }
            return 1;
        }

        public int InsereAcao(OfiAcaoReparoModel acaoModel)
        {
            // This must run before the insert, because the insert binds :NroAcaoReparo to this
            // value.
            acaoModel.NroAcaoReparo = this.BuscaProximoNumeroAcaoReparo(acaoModel);

            Conexao.GetInstance().Execute<OfiAcaoReparoModel>(
                @"Insert into OFI_ACAO_REPARO (EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, NRO_DIAGNOSTICO, NRO_ACAO_REPARO, DES_ACAO_REPARO)
                                                                    values (:Empresa, :Revenda, :Contato, :NroSolicitacao, :NroDiagnostico, :NroAcaoReparo, :DescricaoAcaoReparo)", acaoModel);

            return acaoModel.NroAcaoReparo;
        }
    }
}
