/*
 * Serves the payment-approval screens. It supplies lookup lists of companies, dealerships, cost
 * centers and users, the open payable and advance titles still awaiting authorization, the step
 * that authorizes or rejects one title, and the file behind a title's invoice. All reads and
 * writes go through the inherited DbContext, which binds named :parameters from object properties
 * of the same name. AutorizaTitulo reads the title's current row before updating it, so the change
 * log holds both old and new values, and it records each approver in FIN_TITULO_APROVACAO.
 * GetDocumentoVinculado chains lookups in other modules, each throwing a BeltaroException when its
 * data is missing, before it looks for the file on disk.
 */
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.Alcadas;
using MelveLin.DTO.Requests.Financeiro.Alcadas;
using MelveLin.DTO.Results.Financeiro.Alcadas;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Geral;
using System.IO;
using StatusCodes = System.Net.HttpStatusCode;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Financeiro.Modulos
{
    public class AlcadasModulo : BaseModulo
    {
        /// <summary>
        /// Reads GER_REVENDA rather than a company table, so one row comes back per revenda, each
        /// with its trade name.
        /// </summary>
        public List<GerEmpresaAlcadaResult> GetEmpresa()
        {
            string sql = @"Select EMPRESA as Empresa, NOME_FANTASIA as Nome from GER_REVENDA";
            return DbContext.ObterLista<GerEmpresaAlcadaResult>(sql);
        }

        public List<GerRevendaAlcadasResult> GetRevenda() 
        {
            string sql = @"Select EMPRESA as Empresa, REVENDA as Revenda, NOME_FANTASIA as Nome from GER_REVENDA";
            return DbContext.ObterLista<GerRevendaAlcadasResult>(sql);
        }

        /// <summary>
        /// Lists titles of type CP or AD with status EM or PP whose AUTORIZA_PAGAMENTO is 'N'. It
        /// turns the codes into the labels TituloPagar/Adiantamento and Pendente/PagoParcial. Valor
        /// is the open balance: a title of 1000 with payments of 300 and 200 shows 500, and the
        /// outer COALESCE gives the full 1000 when no payment row exists. The inner joins drop any
        /// title whose client or department-to-cost-center mapping is missing.
        /// </summary>
        public List<TituloAlcadaResult> GetTitulos()
        {
            string sql = @"SELECT
            FT.EMPRESA AS Empresa, FT.REVENDA AS Revenda, FT.TITULO AS Titulo, FT.DUPLICATA AS Duplicata,
            FT.CLIENTE AS Cliente, FC.NOME AS NomeCliente, CCC.Centro_Custo AS CentroCusto,
            FT.DTA_EMISSAO AS DataEmissao, FT.DTA_VENCIMENTO AS DataVencimento,
            CASE WHEN FT.TIPO = 'CP'
            THEN 'TituloPagar'
            ELSE 'Adiantamento'
            END AS Tipo,
            CASE WHEN FT.STATUS = 'EM'
            THEN 'Pendente'
            ELSE 'PagoParcial'
            END AS Situacao,
            FT.VAL_TITULO -
            COALESCE((SELECT sum(COALESCE(VAL_PAGAMENTO,0)) VALOR 
            FROM FIN_TITULO_PAGAMENTO
            WHERE EMPRESA = FT.EMPRESA
            AND REVENDA = FT.REVENDA
            AND TITULO = FT.TITULO
            AND DUPLICATA = FT.DUPLICATA
            AND CLIENTE = FT.CLIENTE
            AND TIPO = FT.TIPO),0) AS Valor
            FROM FIN_TITULO FT
            INNER JOIN FAT_CLIENTE FC ON (FT.CLIENTE = FC.CLIENTE)
            INNER JOIN CTB_REL_CCUSTO_DEPTO CCC ON (FT.EMPRESA = CCC.EMPRESA
            AND FT.REVENDA = CCC.REVENDA
            AND FT.DEPARTAMENTO = CCC.DEPARTAMENTO)
            WHERE (FT.TIPO = 'CP' OR FT.TIPO = 'AD')
            AND (FT.STATUS = 'EM' OR FT.STATUS = 'PP')
            AND FT.AUTORIZA_PAGAMENTO = 'N'";

            return DbContext.ObterLista<TituloAlcadaResult>(sql);
        }

        /// <summary>
        /// Authorizes or rejects one title and records who approved it; Aprovado true writes 'S' to
        /// the title and false writes 'N'.
        /// </summary>
        public void AutorizaTitulo(AprovacaoAlcadaRequest Aprovacao) 
        {
            // The label must become the column code before the SELECT below, because that query
            // binds :Tipo from this same request; any label other than TituloPagar becomes AD.
            Aprovacao.Tipo = Aprovacao.Tipo == "TituloPagar" ? "CP" : "AD";

            // Checked before any database work, so a request without approvers changes nothing and
            // fails with 412.
            if (Aprovacao.usuarioAprovadores == null || !Aprovacao.usuarioAprovadores.Any())
            {
                throw new BeltaroException("Nenhum usuário aprovador informado!", (int)StatusCodes.PreconditionFailed);
            }

            string sql = @"SELECT EMPRESA as Empresa, REVENDA as Revenda, TITULO as Titulo,
                            DUPLICATA as Duplicata, CLIENTE as Cliente,
                            TIPO as Tipo,
                            USUARIO_AUTORIZA_PAGTO as UsuarioAprovacao, COALESCE(AUTORIZA_PAGAMENTO, 'N') as Aprovado
                            FROM FIN_TITULO 
                            WHERE EMPRESA = :Empresa AND EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND TITULO = :Titulo
                                AND DUPLICATA = :Duplicata
                                AND CLIENTE = :Cliente
                                AND TIPO = :Tipo";
            // The row as it stood before the update, kept only for the FIN_TITULO change log
            // written at the end.
            var tituloAprovacaoLog = DbContext.Obter<TituloAprovacaoAlcadaModel>(sql, Aprovacao);

            var titulo = new TituloAprovacaoAlcadaModel()
            {
                Empresa = Aprovacao.Empresa,
                Revenda = Aprovacao.Revenda,
                Titulo = Aprovacao.Titulo,
                Tipo = Aprovacao.Tipo,
                Duplicata = Aprovacao.Duplicata,
                Cliente = Aprovacao.Cliente,
                Aprovado = Aprovacao.Aprovado ? 'S' : 'N'
            };

            sql = @"UPDATE FIN_TITULO
                            SET AUTORIZA_PAGAMENTO = :Aprovado
                                WHERE
                                    EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND TITULO = :Titulo
                                AND DUPLICATA = :Duplicata
                                AND CLIENTE = :Cliente 
                                AND TIPO = :Tipo";
            // The title flag is updated before any approver rows are inserted.
            DbContext.Execute(sql, titulo);
            // Keeps one entry per approver, the one with the latest dataAprovacao. If user 7
            // appears with two dates, only the later entry is inserted, so each user gets a single
            // FIN_TITULO_APROVACAO row per call.
            Aprovacao.usuarioAprovadores = Aprovacao.usuarioAprovadores.GroupBy(item => item.usuarioAprovacao)
                .Select(item => item.OrderByDescending(i => i.dataAprovacao).First())
                .ToArray();

            foreach (var u in Aprovacao.usuarioAprovadores)
            {
                var Usuario = new FinAutorizaTituloModel()
                {
                    Empresa = titulo.Empresa,
                    Revenda = titulo.Revenda,
                    Titulo = titulo.Titulo,
                    Duplicata = titulo.Duplicata,
                    Cliente = titulo.Cliente,
                    Tipo = titulo.Tipo,
                    Usuario = u.usuarioAprovacao,
                    DtaAprovacao = u.dataAprovacao
                };

                sql = @"INSERT INTO FIN_TITULO_APROVACAO
                            (EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO, USUARIO, DTA_APROVACAO, DES_OBSERVACAO)
                            VALUES
                            (:Empresa, :Revenda, :Titulo, :Duplicata, :Cliente, :Tipo, :Usuario, :DtaAprovacao, :DesObservacao)";
                DbContext.Execute(sql, Usuario);

                // Each inserted approval is logged as an insert, passing the same object as both
                // the old and the new value.
                new FuncoesGerais().GravaLogAlteracao(titulo.Empresa, titulo.Revenda,
                    "I", "FIN_TITULO_APROVACAO",
                    $"{titulo.Empresa}-\n                {titulo.Revenda}-{titulo.Titulo}-{titulo.Duplicata}-{titulo.Cliente}-{titulo.Tipo}-{u.usuarioAprovacao}",
                   Usuario, Usuario);
            }

            // The title change is logged last, pairing the row read before the update with the new
            // values.
            new FuncoesGerais().GravaLogAlteracao(titulo.Empresa, titulo.Revenda,
                    "A", "FIN_TITULO",
                    $"{titulo.Empresa}-{titulo.Revenda}-{titulo.Titulo}-{titulo.Duplicata}-{titulo.Cliente}-{titulo.Tipo}",
                    tituloAprovacaoLog, titulo);

        }

        public List<CtbCentroCustoModel> GetCentroCustoLista()
        {
            string sql = @"select EMPRESA as Empresa, 
                            REVENDA as Revenda, 
                            CENTRO_CUSTO as CentroCusto, 
                            CENTRO_SUPERIOR as CentroSuperior, 
                            DES_CENTRO_CUSTO as DesCentroCusto,
                            CENTRO_CUSTO_TERCEIROS as DesCentroCustoTerceiros,
                            INATIVO_CONSULTAS as InativoConsultas, 
                            IDENTIFICACAO as Identificacao, 
                            GERA_RESULTADO as GeraResultado
                            from CTB_CENTRO_CUSTO";
            return DbContext.ObterLista<CtbCentroCustoModel>(sql);
        }

        /// <summary>
        /// The left joins keep users with no group or cargo, leaving those names null.
        /// </summary>
        public List<UsuarioAlcadaResult> GetUsuarios()
        {
            var sql = @"SELECT GU.GRUPO Grupo,
                         GG.DES_GRUPO as NomeGrupo, 
                         GU.USUARIO as Usuario, 
                         GU.LOGIN as Login, 
                         GU.NOME as NomeUsuario,
                         GU.CARGO as CodCargo,
                         CC.DES_CARGO as DesCargo
                         FROM GER_USUARIO GU
                         left join GER_GRUPO GG on (GU.GRUPO = GG.GRUPO)
                         left join CAC_CARGO CC on (GU.CARGO = CC.CARGO)";

            var usuarios = DbContext.ObterLista<UsuarioAlcadaResult>(sql);
            // Runs one extra query per user to attach the empresa/revenda pairs linked to that
            // user, so the number of queries grows with the number of users.
            for (int i = 0; i < usuarios.Count; i++)
            {
                int codigoUsuario = usuarios[i].Usuario;
                sql = "SELECT EMPRESA as Empresa, REVENDA as Revenda FROM GER_USUARIO_REVENDA where Usuario = :Usuario";
                usuarios[i].RevendaUsuario = DbContext.ObterLista<EmpresaRevenda>(sql, new { Usuario = codigoUsuario });
            }

            return usuarios;
        }

        /// <summary>
        /// Returns the invoice file behind a title as Base64 text. Each lookup throws when its data
        /// is missing. The path is built only after the operation, the note and series, the
        /// directory parameters and the client document are all known.
        /// </summary>
        public string GetDocumentoVinculado(int CodigoCliente, string Duplicata, int Empresa, int Revenda, string Tipo, long Titulo) {

            if (!new FuncoesGerais().ValidaDocumento(Empresa, Revenda))
            {
                throw new BeltaroException("Caminho do Documento incompleto", (int)StatusCodes.InternalServerError);
            }

            int? operacaoNF = new FinTituloModulo().ObterOperacaoModulo(Empresa, Revenda, Duplicata, Titulo, Tipo, CodigoCliente);
            // A null int? prints as an empty string, so this test rejects both a missing operation
            // and operation 0.
            if (operacaoNF == 0 || string.IsNullOrEmpty(operacaoNF.ToString()))
            {
                throw new BeltaroException("Dados da Operação não encontrados", (int)StatusCodes.PreconditionFailed);
            }

            NotaSerieModel notaSerie = new FatMovimentoCapaModulo().ObterNotaSerieModulo(Empresa, Revenda, operacaoNF.Value);
            if (notaSerie is null)
            {
                throw new BeltaroException("Dados do movimento não encontrados!", (int)StatusCodes.PreconditionFailed);
            }

            var diretorioParametros = new GerRevendaModulo().ObterDiretorioParametrosModel(Empresa, Revenda);
            if (diretorioParametros is null)
            {
                throw new BeltaroException("Dados do diretório incompletos!", (int)StatusCodes.PreconditionFailed);
            }

            var CnpjCpf = new FatClienteModulo().ObterCpfCnpj(CodigoCliente);
            if (string.IsNullOrEmpty(CnpjCpf))
            {
                throw new BeltaroException("CPF/CNPJ do cliente não encontrado!", (int)StatusCodes.PreconditionFailed);
            }

            // Terminacao holds a comma-separated list of file extensions, tried in the listed
            // order.
            string[] listaTerminacao = diretorioParametros.Terminacao.Split(',');
            int Terminacao_qtd = listaTerminacao.Length;

            // 1º cnpj, 2º nota fiscal , 3º numero da serie
            var dir = diretorioParametros.DirImagemNotaFiscal + CnpjCpf + diretorioParametros.Separador +
                notaSerie.Nota + diretorioParametros.Separador + notaSerie.Serie;
            
            // The first existing extension wins. With Terminacao 'pdf,xml', the path plus .pdf is
            // tried before .xml. Only when neither exists does the method reach the 404 below,
            // whose message shows the path without an extension.
            for (int i = 0; i < Terminacao_qtd; i++)
            {
                if (System.IO.File.Exists(dir + "." + listaTerminacao[i]))
                {
                    return Convert.ToBase64String(File.ReadAllBytes(dir + "." + listaTerminacao[i]));
                }
            }
            
            throw new BeltaroException("Nenhum documento encontrado com o endereço: " + dir , (int)StatusCodes.NotFound);
        }
    }
}
