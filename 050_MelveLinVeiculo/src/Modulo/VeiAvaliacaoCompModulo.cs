using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiAvaliacaoCompModulo : BaseModulo
    {
        public List<VeiAvaliacaoCompAtivoModel> ObterVeiAvaliacaoCompAtivo(int empresa, int avaliacao, bool todos)
        {
            // For an unlinked component the LEFT JOIN leaves the VAC columns null, and a null
            // compared with > 0 is not true, so Ativo becomes 'N'. Example: component 7 with no
            // row for evaluation 12 returns null Situacao and Caracteristica and Ativo 'N'.
            string cmdText = @"select 
							VCA.EMPRESA Empresa,
							:avaliacao Avaliacao,
							VCA.COMPONENTE_AVAL ComponeteAval, 
							VAC.AVALIACAO Avaliacao, 
							VAC.SITUACAO Situacao, 
							VAC.CARACTERISTICA Caracteristica,
							case when VAC.Empresa > 0
															 then 'S'
															 else 'N' end as Ativo

							from VEI_COMPONENTE_AVAL VCA 
							LEFT JOIN VEI_AVALIACAO_COMP VAC ON (VAC.EMPRESA = VCA.EMPRESA
																AND VAC.COMPONETE_AVAL = VCA.COMPONENTE_AVAL
																AND VAC.AVALIACAO = :avaliacao)

							where 
							VCA.EMPRESA = :empresa ";
            // The extra condition rejects rows whose VAC.EMPRESA is null, so only components
            // already linked to the evaluation remain.
            if (!todos)
            {
                cmdText = cmdText + " AND VAC.EMPRESA > 0 ";
            }

            // Ordering is appended last so that it follows the optional filter.
            cmdText = cmdText + " order by VCA.COMPONENTE_AVAL";

            return DbContext.ObterLista<VeiAvaliacaoCompAtivoModel>(cmdText, new
            {
                empresa = empresa,
                avaliacao = avaliacao
            });
        }

        public void AlteraVeiAvaliacaoCompAtivoOpc(List<VeiAvaliacaoCompAtivoModel> itens, int empresa, int avaliacao)
        {
            // Collecting the rows before the delete means a copy failure happens before anything
            // is removed. For example, a null Situacao makes .Value throw
            // InvalidOperationException.
            List<VeiAvaliacaoCompModel> novos = new List<VeiAvaliacaoCompModel>();
            foreach (var registro in itens)
            {
                if (registro.Ativo == 'S')
                {
                    VeiAvaliacaoCompModel regOpc = new VeiAvaliacaoCompModel();

                    regOpc.Empresa = registro.Empresa;
                    // The item's own evaluation is used when it is set, and the method argument
                    // otherwise.
                    regOpc.Avaliacao = registro.Avaliacao ?? avaliacao;
                    regOpc.ComponeteAval = registro.ComponeteAval;
                    regOpc.Situacao = registro.Situacao.Value;
                    regOpc.Caracteristica = registro.Caracteristica;

                    novos.Add(regOpc);
                }
            }
            // The delete is scoped by the method arguments, while the inserted rows carry the
            // company taken from each item.
            ExcluiAvaliacaoComp(empresa, avaliacao);
            foreach (var regOpc in novos)
            {
                CriaVeiAvaliacaoComp(regOpc);
            }
        }

        public void CriaVeiAvaliacaoComp(VeiAvaliacaoCompModel registro)
        {
            string cmdText = @"INSERT INTO VEI_AVALIACAO_COMP (
					EMPRESA,
					AVALIACAO,
					COMPONETE_AVAL,
					SITUACAO,
					CARACTERISTICA)
					VALUES (
					:Empresa,
					:Avaliacao,
					:ComponeteAval,
					:Situacao,
					:Caracteristica)";

            DbContext.Execute(cmdText, registro);
        }

        public void ExcluiAvaliacaoComp(int empresa, int avaliacao)
        {
            string cmdText = @"DELETE FROM VEI_AVALIACAO_COMP WHERE EMPRESA = :empresa
					AND AVALIACAO = :avaliacao ";

            DbContext.Execute(cmdText, new
            {
                empresa = empresa,
                avaliacao = avaliacao
            });
        }
    }
}
