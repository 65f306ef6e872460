/*
 * Reads and rewrites the attestation codes marked for one evaluation of a company. The read
 * returns every VEI_ATESTADO_AVAL row of the company with Ativo 'S' when VEI_AVALIACAO_ATEST holds
 * a row for the same code and evaluation, and 'N' otherwise. The write deletes all links of the
 * evaluation, then inserts one link per item marked 'S'. All statements run through the DbContext
 * inherited from BaseModulo.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiAvaliacaoAtestModulo : BaseModulo
    {
        public List<DTO.Models.Veiculos.VeiAtestadoAvalMarcadoModel> ObterListaVeiAtestadoAtivoAval(int empresa, int avaliacao)
        {
            // The correlated subquery counts link rows per code, and any count above zero becomes
            // 'S', so each attestation appears once even if it has several link rows.
            string cmdText = @"SELECT 
						VAA.EMPRESA Empresa,
						VAA.CODIGO Codigo,
						VAA.ATESTADO Atestado,
						case when (select COUNT(Empresa) from VEI_AVALIACAO_ATEST VAT where VAT.EMPRESA = VAA.EMPRESA 
						AND VAT.AVALIACAO = :avaliacao
						AND VAT.CODIGO = VAA.CODIGO) > 0
                                 then 'S'
                                 else 'N' end as Ativo
					FROM VEI_ATESTADO_AVAL VAA
						 WHERE VAA.EMPRESA = :empresa ";

            return DbContext.ObterLista<DTO.Models.Veiculos.VeiAtestadoAvalMarcadoModel>(cmdText, new
            {
                empresa = empresa,
                avaliacao = avaliacao
            });
        }

        public void AlteraVeiAvaliacaoAtest(int empresa, int avaliacao, List<DTO.Models.Veiculos.VeiAtestadoAvalMarcadoModel> lista)
        {
            // The delete comes before the inserts, so an empty list, or one with no 'S' items,
            // leaves the evaluation with no links. The check against 'S' is case-sensitive, and
            // any other character is skipped.
            ExcluiTodosVeiAvaliacaoAtest(empresa, avaliacao);
            foreach (var registro in lista)
            {
                if (registro.Ativo == 'S')
                {
                    // Empresa comes from each item, while Avaliacao comes from the method
                    // argument.
                    CriaRegistroVeiAvaliacaoAtest(new VeiAvaliacaoAtestModel {
                        Empresa = registro.Empresa,
                        Avaliacao = avaliacao,
                        Codigo = registro.Codigo
                    });
                }
            }
        }

        public void CriaRegistroVeiAvaliacaoAtest(VeiAvaliacaoAtestModel registro)
        {
            string cmdText = @"INSERT INTO VEI_AVALIACAO_ATEST (
					EMPRESA,
					AVALIACAO,
					CODIGO)
					VALUES (
					:Empresa,
					:Avaliacao,
					:Codigo)";

            DbContext.Execute(cmdText, registro);
        }

        public void ExcluiTodosVeiAvaliacaoAtest(int Empresa, int Avaliacao)
        {
            string cmdText = @"DELETE FROM VEI_AVALIACAO_ATEST WHERE EMPRESA = :Empresa
					AND AVALIACAO = :Avaliacao ";

            // Only Empresa and Avaliacao are bound by the statement, so Codigo is left at its
            // default.
            DbContext.Execute(cmdText, new VeiAvaliacaoAtestModel
            {
                Empresa = Empresa,
                Avaliacao = Avaliacao
            });
        }
    }
}
