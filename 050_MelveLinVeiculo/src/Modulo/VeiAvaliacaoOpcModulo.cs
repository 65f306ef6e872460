/*
 * Manages the optional items (VEI_AVALIACAO_OPC) marked on an evaluation. The read left-joins the
 * company's VEI_OPCIONAL_AVAL catalog, skips items whose INATIVO_CONSULTAS is 'S', and flags each
 * remaining item with Ativo 'S' when it is linked. Both write paths clear every link of the
 * evaluation and then insert new ones. One path takes the items marked 'S', and the other takes a
 * ';'-separated string of codes.
 */
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    using DTO.Models.Veiculo;
    public class VeiAvaliacaoOpcModulo : BaseModulo
    {
        public List<VeiAvaliacaoOpcAtivoModel> ObterVeiAvaliacaoAtivoOpc(int empresa, int avaliacao, bool todos)
        {
            // COALESCE turns a null INATIVO_CONSULTAS into 'N', so only an explicit 'S' hides a
            // catalog item.
            string cmdText = @"select 
                        VOA.EMPRESA Empresa,
						:avaliacao Avaliacao,
						VOA.OPCIONAL_AVAL OpcionalAval,
										case when VAO.Empresa > 0
																 then 'S'
																 else 'N' end as Ativo
									from VEI_OPCIONAL_AVAL VOA
									LEFT JOIN VEI_AVALIACAO_OPC VAO ON (VAO.EMPRESA = VOA.EMPRESA
																		AND VAO.OPCIONAL_AVAL = VOA.OPCIONAL_AVAL
																		AND VAO.AVALIACAO = :avaliacao)
									where VOA.EMPRESA = :empresa and COALESCE(VOA.INATIVO_CONSULTAS, 'N') <> 'S' ";
            if (!todos)
            {
                cmdText = cmdText + " AND VAO.Empresa > 0 ";
            }

            // No space is added before ORDER BY here because the text before it always ends with a
            // space.
            cmdText = cmdText + "order by VOA.OPCIONAL_AVAL";

            return DbContext.ObterLista<VeiAvaliacaoOpcAtivoModel>(cmdText, new
            {
                empresa = empresa,
                avaliacao = avaliacao
            });
        }

        public void AlteraVeiAvaliacaoAtivoOpc(List<VeiAvaliacaoOpcAtivoModel> itens, int empresa, int avaliacao)
        {
            // The delete runs before any insert, so an empty list removes every optional of the
            // evaluation.
            ExcluiVeiAvaliacaoOpc(empresa, avaliacao);
            foreach (var registro in itens)
            {
                if (registro.Ativo == 'S')
                {
                    // The item itself is the parameter source, so its own Empresa and Avaliacao
                    // are used rather than the method arguments.
                    CriaVeiAvaliacaoOpc(registro);
                }
            }
        }

        public void CriaVeiAvaliacaoOpc(VeiAvaliacaoOpcModel registro)
        {
            string cmdText = @"INSERT INTO VEI_AVALIACAO_OPC (
					EMPRESA,
					AVALIACAO,
					OPCIONAL_AVAL)
					VALUES (
					:Empresa,
					:Avaliacao,
					:OpcionalAval)";

            DbContext.Execute(cmdText, registro);
        }

        public void ExcluiVeiAvaliacaoOpc(int empresa, int avaliacao)
        {
            string cmdText = @"DELETE FROM VEI_AVALIACAO_OPC WHERE EMPRESA = :empresa
					AND AVALIACAO = :avaliacao ";

            DbContext.Execute(cmdText, new
            {
                empresa = empresa,
                avaliacao = avaliacao
            });
        }

        public void InsereAvaliacaoOpc(AvaliacaoOpcional dadosOpcional, VeiAvaliacaoModelCompleta dadosOrigem, int avaliacao)
        {
            // The delete runs before the checks below, so an empty Modelo or an empty selection
            // still clears the evaluation's links.
            ExcluiVeiAvaliacaoOpc(dadosOrigem.Empresa, avaliacao);

            if (!string.IsNullOrEmpty(dadosOrigem.Modelo) && !string.IsNullOrEmpty(dadosOpcional.SelRegistroOpcional))
            {
                // Each piece between ';' separators is inserted unchanged as OpcionalAval.
                // Example: "3;5" produces two rows, with OpcionalAval "3" and "5".
                var opcionais = dadosOpcional.SelRegistroOpcional.Split(";");
                foreach (var opcional in opcionais)
                {
                    CriaVeiAvaliacaoOpc(new VeiAvaliacaoOpcModel
                    {
                        Empresa = dadosOrigem.Empresa,
                        Avaliacao = avaliacao,
                        OpcionalAval = opcional  
                    });
                }

            }
        }
    }
}
