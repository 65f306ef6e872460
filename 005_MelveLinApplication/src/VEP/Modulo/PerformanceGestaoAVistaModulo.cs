/*
 * Lists salespeople for an empresa and revenda, and builds a per-salesperson summary of targets
 * against monthly results. ObtemVendedores wraps the salesperson query in a single-choice
 * SelRegistro lookup. ObtemVisaoGeral first checks the requesting user's status through
 * ValidaUsuario, then gets salespeople from ObterVendedores. For each one it combines results and
 * projections from GestaoAVistaVendedorVepModulo with targets from DefinicaoDeMetasModulo, after
 * ZeraMetaVendedor has filled gaps in those targets. SqlVendedores supplies the base query that
 * both listings share, and every query runs through the DbContext inherited from BaseModulo.
 */
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Application.VEP.Modulo
{
    public class PerformanceGestaoAVistaModulo : BaseModulo
    {
        /// <summary>
        /// The two Colunas captions follow the order of the query's two columns, Vendedor then
        /// Nome; fCampoChave and fCampoDescricao name those same captions.
        /// </summary>
        public SelRegistro ObtemVendedores(RequestVendedoresPesquisaModel request)
        {
            SelRegistro sel = new SelRegistro();
            sel.fMultiplaEscolha = false;
            sel.Colunas = new string[]
            {
                "Cód. Vendedor","Nome"
            };
            sel.fCampoChave = "Cód. Vendedor";
            sel.fCampoDescricao = "Nome";
            sel.fCommandText = SqlVendedores(request.Empresa,request.Revenda,request.MostrarSomenteAtivos);
            // execute is called here, so the caller receives the selector after its query has
            // already run.
            sel.execute();
            return sel;
        }

        /// <summary>
        /// The result holds one entry per salesperson, in the order ObterVendedores returns them,
        /// and is empty when no salesperson matches.
        /// </summary>
        public List<VisaoGeralModel> ObtemVisaoGeral(RequestListaVendedoresPesquisaModel request)
        {

            // The status check comes before any other query, so a user without the required status
            // gets the 412 exception and no partial list.
            ValidaUsuario(request.Usuario);

            List<VisaoGeralModel> retorno = new List<VisaoGeralModel>();

            var vendedores = ObterVendedores(request);

            var gestaoAVistaVendedorVepModulo = new GestaoAVistaVendedorVepModulo();

            var definicaoDeMetasModulo = new DefinicaoDeMetasModulo();

            GestaoAVistaVendedorVepAgregadoModel getVep = new GestaoAVistaVendedorVepAgregadoModel();

            MetaCalendarioVendedorModel metaCalendarioVendedorModel = new MetaCalendarioVendedorModel();

            foreach (var vendedor in vendedores)
            {
                getVep = gestaoAVistaVendedorVepModulo.ObtemGestaoVistaVendedorVep(request.Empresa, request.Revenda, vendedor.Vendedor, request.DataProcessamento, false);

                var vendedorCalendarioModel = new VendedorCalendarioModel()
                {
                    Vendedor = vendedor.Vendedor,
                    DataProcessamento = request.DataProcessamento,
                    Empresa = request.Empresa,
                    Revenda = request.Revenda
                };

                // Targets are looked up for the same empresa, revenda, salesperson and processing
                // date used for the results above.
                metaCalendarioVendedorModel = definicaoDeMetasModulo.ObtemMetaCalendarioVendedor(vendedorCalendarioModel);

                // ZeraMetaVendedor makes sure MetaVendedor exists, so the reads below can use it.
                // It also turns missing profit, contacts and average-ticket targets into 0.
                // VendaObjetivo is copied as it comes.
                metaCalendarioVendedorModel = ZeraMetaVendedor(metaCalendarioVendedorModel);

                // Objective values come from the targets, realized values from the monthly figures
                // in getVep.Resultado, and projections only exist for sales and profit.
                var visaoGeralModel = new VisaoGeralModel
                {
                    Vendedor = vendedor.Vendedor,
                    Nome = vendedor.Nome,
                    VendaObjetivo = metaCalendarioVendedorModel.MetaVendedor.VendaObjetivo,
                    VendaRealizado = getVep.Resultado.VendasMensal.Realizado,
                    VendaProjecao = getVep.ProjecaoVendas,
                    RentabilidadeObjetivo = metaCalendarioVendedorModel.MetaVendedor.LucroObjetivoValor,
                    RentabilidadeRealizado = getVep.Resultado.LucroMensal.Realizado,
                    RentabilidadeProjecao = getVep.ProjecaoLucro,
                    TicketMedioObjetivo = metaCalendarioVendedorModel.MetaVendedor.ValorTicketMedio,
                    TicketMedioRealizado = getVep.Resultado.TicketMensal.Realizado,
                    ContatosObjetivo = metaCalendarioVendedorModel.MetaVendedor.QuantidadeContatos,
                    ContatosRealizados = getVep.Resultado.ContatosMensal.Realizado
                };

                retorno.Add(visaoGeralModel);
            }

            return retorno;
        }

        /// <summary>
        /// The salesperson filter is optional. When request.Vendedor is null, the clause stays
        /// empty and parametros stays null, so every salesperson from the base query is returned.
        /// With Vendedor = 15, the query gets the :vendedor clause and the binding { vendedor = 15
        /// }.
        /// </summary>
        private List<VendedorModel> ObterVendedores(RequestListaVendedoresPesquisaModel request)
        {
            string sql;

            string vendedor = "";

            object parametros = null;

            if (request.Vendedor != null)
            {
                vendedor = "AND FV.VENDEDOR = :vendedor";
                parametros = new { vendedor = request.Vendedor };
            }

            // The salesperson clause carries no leading space, so the query text is joined directly
            // to the end of the base query.
            sql = SqlVendedores(request.Empresa, request.Revenda, request.MostrarSomenteAtivos) + vendedor;

            if (request.MostrarSomenteAtivos)
            {
                string andAtivo = " AND FV.ATIVO = 'S'";

                sql += andAtivo;
            }

            return DbContext.ObterLista<VendedorModel>(sql, parametros);
        }

        /// <summary>
        /// Changes the given instance in place and returns it. If MetaVendedor is null, a new
        /// MetaVendedorModel is created. Each of the four nullable fields keeps its value when it
        /// has one and becomes 0 otherwise: a null LucroObjetivo becomes 0, while a
        /// QuantidadeContatos of 8 stays 8.
        /// </summary>
        private MetaCalendarioVendedorModel ZeraMetaVendedor(MetaCalendarioVendedorModel metaCalendarioVendedorModel)
        {
            if (metaCalendarioVendedorModel.MetaVendedor == null)

                metaCalendarioVendedorModel.MetaVendedor = new MetaVendedorModel();

            metaCalendarioVendedorModel.MetaVendedor.LucroObjetivo = !metaCalendarioVendedorModel.MetaVendedor.LucroObjetivo.HasValue ? 0 : metaCalendarioVendedorModel.MetaVendedor.LucroObjetivo;

            metaCalendarioVendedorModel.MetaVendedor.LucroObjetivoValor = !metaCalendarioVendedorModel.MetaVendedor.LucroObjetivoValor.HasValue ? 0 : metaCalendarioVendedorModel.MetaVendedor.LucroObjetivoValor;

            metaCalendarioVendedorModel.MetaVendedor.QuantidadeContatos = !metaCalendarioVendedorModel.MetaVendedor.QuantidadeContatos.HasValue ? 0 : metaCalendarioVendedorModel.MetaVendedor.QuantidadeContatos;

            metaCalendarioVendedorModel.MetaVendedor.ValorTicketMedio = !metaCalendarioVendedorModel.MetaVendedor.ValorTicketMedio.HasValue ? 0 : metaCalendarioVendedorModel.MetaVendedor.ValorTicketMedio;

            return metaCalendarioVendedorModel;
        }

        /// <summary>
        /// Reads the user's STATUS and lets the call continue only when it is exactly "G" or "A";
        /// any other value throws.
        /// </summary>
        public void ValidaUsuario(int usuario)
        {
            var sql = $@"SELECT
                           STATUS
                         FROM
                           GER_USUARIO
                         WHERE
                           USUARIO = {usuario}";

            var hasStatus = DbContext.Obter<string>(sql);

            if (hasStatus != "G" && hasStatus != "A")
            {
                // The 412 value is passed to the exception together with the message shown to the
                // user.
                throw new BeltaroException("O usuário não tem o status requerido para executar essa função", null, 412, "", null);
            }
        }
        /// <summary>
        /// Selects salespeople whose FUNCAO is 'V' and whose department's IDENTIFICACAO is 'B' or
        /// 'T'. The empresa and revenda values are written into the SQL text directly, not bound as
        /// parameters.
        /// </summary>
        private string SqlVendedores(int empresa, int revenda, bool mostrarSomenteAtivos)
        {
            string ssql = $@"SELECT
                           FV.VENDEDOR AS Vendedor,
                           FV.NOME AS Nome
                         FROM
                           FAT_VENDEDOR FV
                           INNER JOIN GER_DEPARTAMENTO GD ON(
                             GD.EMPRESA = FV.EMPRESA
                             AND GD.REVENDA = FV.REVENDA
                             AND GD.DEPARTAMENTO = FV.DEPARTAMENTO
                           )
                         WHERE
                           FV.EMPRESA = {empresa}
                           AND FV.REVENDA = {revenda}
                           AND FV.FUNCAO = 'V'
                           AND GD.IDENTIFICACAO IN('B', 'T')";

            if (mostrarSomenteAtivos)
            {
                // The returned text ends without a trailing space, so any clause a caller appends
                // must supply its own leading space.
                ssql += @" AND FV.ATIVO = 'S'";
            }

            return ssql;
        }
    }
}
