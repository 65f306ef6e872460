/*
 * Keeps numbered diagnoses for a service request in OFI_DIAGNOSTICO, keyed by empresa, revenda,
 * contato, NRO_SOLICITACAO and NRO_DIAGNOSTICO. InsereDiagnostico takes the next number from
 * BuscaProximoNumeroDiagnostico and writes it into the model before inserting. DeletaDiagnostico
 * removes a diagnosis together with its OFI_ACAO_REPARO rows. ExisteDiagnostico looks for an equal
 * description within the same request, and ObterDescricaoDiagnostico joins all of a request's
 * descriptions into one line. Reads go through DbContext, while the insert and deletes go through
 * the shared Conexao instance.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using Microsoft.IdentityModel.Tokens;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public class OfiDiagnosticoModulo : BaseModulo
    {
        /// <summary>
        /// Numbers run per request: existing diagnoses 1 and 2 give 3. A scalar of 0 is turned into
        /// 1.
        /// </summary>
        private int BuscaProximoNumeroDiagnostico(OfiDiagnosticoModel diagnosticoModel)
        {
            int numeroDiagnostico = DbContext.ExecuteScalar<int>($@"select MAX(NRO_DIAGNOSTICO) + 1 
                                                    from OFI_DIAGNOSTICO
                                                    where EMPRESA = {diagnosticoModel.Empresa}
                                                    and REVENDA = {diagnosticoModel.Revenda}
                                                    and CONTATO = {diagnosticoModel.Contato}
                                                    and NRO_SOLICITACAO = {diagnosticoModel.NroSolicitacao}");

            return numeroDiagnostico == 0 ? 1 : numeroDiagnostico;
        }

        public int InsereDiagnostico(OfiDiagnosticoModel diagnosticoModel)
        {
            // The number is stored on the caller's model, so after the call the model carries the
            // key of the inserted row, and that number is also returned.
            diagnosticoModel.NroDiagnostico = BuscaProximoNumeroDiagnostico(diagnosticoModel);

            Conexao.GetInstance().Execute(@"Insert into OFI_DIAGNOSTICO (EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, NRO_DIAGNOSTICO, DES_DIAGNOSTICO)
                                                                    values (:Empresa, :Revenda, :Contato, :NroSolicitacao, :NroDiagnostico, :DescricaoDiagnostico)", diagnosticoModel);

            return diagnosticoModel.NroDiagnostico;
        }

        public void DeletaDiagnostico(OfiDiagnosticoModel diagnosticoModel)
        {

            // Repair actions keyed by the same five columns are deleted before their diagnosis, so
            // none is left under a removed diagnosis number.
            Conexao.GetInstance().Execute(@"Delete from OFI_ACAO_REPARO where EMPRESA = :Empresa 
                                                                                                    and REVENDA = :Revenda 
                                                                                                    and CONTATO = :Contato 
                                                                                                    and NRO_SOLICITACAO = :NroSolicitacao 
                                                                                                    and NRO_DIAGNOSTICO = :NroDiagnostico", diagnosticoModel);

            Conexao.GetInstance().Execute(@"Delete from OFI_DIAGNOSTICO where EMPRESA = :Empresa 
                                                                                                    and REVENDA = :Revenda 
                                                                                                    and CONTATO = :Contato 
                                                                                                    and NRO_SOLICITACAO = :NroSolicitacao 
                                                                                                    and NRO_DIAGNOSTICO = :NroDiagnostico", diagnosticoModel);
        }

        public bool ExisteDiagnostico(OfiDiagnosticoModel diagnosticoModel)
        {
            // The key columns are written into the text while the description is bound as a
            // parameter. Any matching row gives a non-zero scalar and so true.
            int existeDiagnostico = DbContext.ExecuteScalar<int>(FENLEMEXUtils.MontaSQLTop($@"1 
                                                    from OFI_DIAGNOSTICO
                                                    where EMPRESA = {diagnosticoModel.Empresa}
                                                    and REVENDA = {diagnosticoModel.Revenda}
                                                    and CONTATO = {diagnosticoModel.Contato}
                                                    and NRO_SOLICITACAO = {diagnosticoModel.NroSolicitacao}
                                                    and DES_DIAGNOSTICO = :descricaoDiagnostico", Conexao.BancoDados()), new { descricaoDiagnostico = diagnosticoModel.DescricaoDiagnostico });

            return existeDiagnostico != 0;
        }

        /// <summary>
        /// Returns the descriptions of one request, in diagnosis-number order, joined with ", ".
        /// </summary>
        public string ObterDescricaoDiagnostico(int empresa, int revenda, long contato, int nroSolicitacao)
        {
            string query = @"Select EMPRESA,
		                       REVENDA,
		                       CONTATO,
                               NRO_SOLICITACAO,
		                       NRO_DIAGNOSTICO,
		                       DES_DIAGNOSTICO
                          from OFI_DIAGNOSTICO
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato
                           and NRO_SOLICITACAO = :nroSolicitacao
                         order by EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, NRO_DIAGNOSTICO";

            List<OfiDiagnosticoModel> diagnosticos = DbContext.ObterLista<OfiDiagnosticoModel>(query, new { empresa, revenda, contato, nroSolicitacao });

            List<string> sDiag = new List<string>();
            foreach (string s in diagnosticos.Select(x => x.DescricaoDiagnostico))
            {
                // The first description is added bare and each later one with a leading separator.
                // For example, "Ruído" and "Vazamento" give "Ruído, Vazamento", and a request
                // without diagnoses gives an empty string.
                sDiag.Add(sDiag.IsNullOrEmpty() ? s : ", " + s);
            }

            return string.Concat(sDiag);
        }
    }
}
