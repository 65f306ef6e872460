/*
 * Maintains contact statuses in CAC_STATUS_CONTATO through the DbContext inherited from
 * BaseModulo. Post, Put and Delete each record the change with FuncoesGerais.GravaLogAlteracao,
 * using I, A or E. Put and Delete first read a before image through GetSelectString. Put can
 * change the key column STATUS_CONTATO itself. SelRegistroCacStatusContato builds the lookup used
 * to pick a status and calls its execute before returning it.
 */
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;

namespace MelveLin.Modulos.CRM.Cadastros
{
    public class ManutencaoStatusContatoModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        private static string GetSelectString()
        {
            // The column aliases match ManutencaoStatusContatoModels property names so Obter can
            // map the row; the trailing space lets callers append a WHERE clause.
            return @"select EMPRESA as empresa,
                            STATUS_CONTATO as statusContato,
                            DES_STATUS_CONTATO as desStatusContato,
                            ATIVO as ativo,
                            TIPO_VISUALIZACAO as tipoVisualizacao
                       from CAC_STATUS_CONTATO ";
        }
        public DataSet Get(int Empresa)
        {
            var nomes = new string[] { "EMPRESA", "STATUS_CONTATO", "DES_STATUS_CONTATO",
                "ATIVO", "TIPO_VISUALIZACAO" };
            // Lists every status of the company, active or not, with no ORDER BY in the filter.
            var filtro = new string[] { " EMPRESA =" + Empresa};
            var dataSet = new FuncoesGerais().BuscaParametros(nomes, "CAC_STATUS_CONTATO", filtro);

            return dataSet;
        }

        public void Post(ManutencaoStatusContatoModels model)
        {
            var query = @"insert into CAC_STATUS_CONTATO (EMPRESA, 
                                                            STATUS_CONTATO, 
                                                            DES_STATUS_CONTATO, 
                                                            ATIVO, 
                                                            TIPO_VISUALIZACAO) 
                                                    values (:empresa,
                                                            :statusContato,
                                                            :desStatusContato,
                                                            :ativo,
                                                            :tipoVisualizacao)";

            // Parameter values are taken from the model's properties, so their names must match
            // the :placeholders.
            DbContext.Execute(query, model);

            _funcoesGerais.GravaLogAlteracao(model.empresa, 1, "I", "CAC_STATUS_CONTATO", $"{model.empresa}-{model.statusContato}", model, model);
        }

        public void Put(ManutencaoStatusContatoModels model, int statusContatoAntigo)
        {
            // The old row is read by statusContatoAntigo before the update, because afterwards it
            // may be stored under a new STATUS_CONTATO.
            ManutencaoStatusContatoModels dadosHistorico = DbContext.Obter<ManutencaoStatusContatoModels>($@"{GetSelectString()} where EMPRESA = {model.empresa} and STATUS_CONTATO = {statusContatoAntigo}");

            // The row is found by the old number, written into the text, and by EMPRESA from the
            // model, while STATUS_CONTATO is set to the model's value. Passing the same number in
            // both keeps the key unchanged.
            var query = $@"update CAC_STATUS_CONTATO 
                               set STATUS_CONTATO = :statusContato,
                                   DES_STATUS_CONTATO = :desStatusContato,
                                   ATIVO = :ativo,
                                   TIPO_VISUALIZACAO = :tipoVisualizacao
                             where EMPRESA = :empresa
                               and STATUS_CONTATO = {statusContatoAntigo}";

            DbContext.Execute(query, model);

            // The log key uses the new status number, with the pre-update row as the old value.
            _funcoesGerais.GravaLogAlteracao(model.empresa, 1, "A", "CAC_STATUS_CONTATO", $"{model.empresa}-{model.statusContato}", dadosHistorico, model);
        }

        public void Delete(int empresa, int statusContato)
        {
            // Captured before the delete and logged as both the old and the new value.
            ManutencaoStatusContatoModels dadosHistorico = DbContext.Obter<ManutencaoStatusContatoModels>($@"{GetSelectString()} where EMPRESA = {empresa} and STATUS_CONTATO = {statusContato}");

            var query = $@"delete from CAC_STATUS_CONTATO
                                       where EMPRESA = {empresa}
                                         and STATUS_CONTATO = {statusContato}";

            DbContext.Execute(query);

            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "CAC_STATUS_CONTATO", $"{empresa}-{statusContato}", dadosHistorico, dadosHistorico);
        }

        public SelRegistro SelRegistroCacStatusContato(SelRegistroCacStatusContato pFiltro, int indice = 0)
        {
            // By default the lookup lists the active statuses of every company, ordered by code;
            // fIndice stays 0 whatever indice is passed.
            SelRegistro _SelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
                fCommandText = @" Select STATUS_CONTATO, DES_STATUS_CONTATO
                                  from CAC_STATUS_CONTATO
                                 where ATIVO = 'S'
                                 order by STATUS_CONTATO"
            };

            // With indice 1 the query is replaced: it filters by pFiltro.Empresa, drops the ATIVO
            // filter and orders by description.
            if (indice == 1)
            {
                _SelRegistro.fCommandText = $@" Select STATUS_CONTATO, DES_STATUS_CONTATO
                                  from CAC_STATUS_CONTATO
                                    where EMPRESA = {pFiltro.Empresa}
                                 order by DES_STATUS_CONTATO";
            }

            // execute() is called before returning, so the caller receives the object after that
            // call.
            _SelRegistro.execute();

            return _SelRegistro;
        }
    }
}
