/*
 * Reads and maintains VEI_ACESSORIO rows, keyed by company and accessory code, and builds the
 * accessory lookup for a vehicle model. Most queries go through DbContext from BaseModulo with
 * bound parameters. The reads of before images and the existence check use Conexao.GetInstance()
 * with the values written into the SQL text. Each write reads the current row when there is one,
 * runs the change, and then logs the old and new images through FuncoesGerais.GravaLogAlteracao.
 * AtualizarValores refreshes the values of a company's accessories from stock prices and logs only
 * the rows whose value changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Utils;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using Dapper;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiAcessorioModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        public SelRegistro SelRegistroAcessorio(LDVAcessorioPropostaModel pFiltro)
        {
            // The query starts from the model, follows its family to the linked accessories, and
            // left-joins the kit so that accessories without a kit still appear. Valor is the kit
            // total when CODIGO_DO_KIT is set, 0 when that kit has no PEC_KIT row, and
            // VAL_ACESSORIO otherwise. Inactive accessories are left out, and Somar is fixed at
            // 'N'.
            var SQL = $@"SELECT 
                    VAC.ACESSORIO as Acessorio,
                    VAC.DES_ACESSORIO as DesAcessorio,
                    CASE WHEN VAC.CODIGO_DO_KIT IS NOT NULL THEN
                        COALESCE(PK.VAL_TOTAL, 0)
                    ELSE
                        VAC.VAL_ACESSORIO
                    END AS Valor,
                    COALESCE(VAC.VAL_MINIMO, 0) ValorMinimo,
                    'N' AS Somar,
                    'Não somado' AS SomarDesc,
                    VAC.CODIGO_DO_KIT
                FROM VEI_MODELO VM
                INNER JOIN VEI_ACESSORIO_FAMILIA VAF 
                    ON (VM.EMPRESA = VAF.EMPRESA AND VM.FAMILIA = VAF.FAMILIA)
                INNER JOIN VEI_ACESSORIO VAC 
                    ON (VAF.EMPRESA = VAC.EMPRESA AND VAF.ACESSORIO = VAC.ACESSORIO)
                LEFT JOIN PEC_KIT PK
                    ON (VAC.CODIGO_DO_KIT = PK.KIT AND PK.EMPRESA = VAC.EMPRESA)
                WHERE VM.EMPRESA = {pFiltro.Empresa} 
                  AND VM.MODELO = '{pFiltro.Modelo?.Replace("'", "''")}' 
                  AND (VAC.INATIVO_CONSULTAS = 'N' OR VAC.INATIVO_CONSULTAS IS NULL) ";

            // When DesabilitadoEditar is set, each accessory in AcessoriosSelecionados adds one
            // NOT condition that excludes its code. An empty list adds none.
            if (pFiltro.DesabilitadoEditar)
                foreach (ObjetoAcessorioModel acessorio in pFiltro.AcessoriosSelecionados)
                    SQL += " AND NOT VAC.ACESSORIO = '" + acessorio.Acessorio?.Replace("'", "''") + "'";

            SQL += " ORDER BY VAC.ACESSORIO";

            // Fields use '?' as the field separator and ',' between records. No execute call is
            // made before the object is returned. No Parameters are set, because the values are
            // already in the SQL text.
            var SelRegistro = new SelRegistro
            {
                fMultiplaEscolha = false,
                fChaveTipoString = true,
                fCampoChave = "Acessório",
                fCampoDescricao = "Descrição",
                fCommandText = SQL,
                fSeparadorCampo = "?",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Acessório", "Descrição", "Valor" },
                fSelecionados = pFiltro.Selecionados
            };

            return SelRegistro;
        }

        public List<VeiAcessorioModel> GetVeiAcessorio(int Empresa)
        {
            var strSQL = GetSelectString() +
                "WHERE EMPRESA = :Empresa ORDER BY ACESSORIO";

            // The rows are re-sorted in memory. Codes made only of digits come first; an empty
            // code also counts, because All is true on an empty string. They are then ordered by
            // ToInt, so "2" comes before "10" even though the SQL ORDER BY puts "10" first.
            // Inactive rows are included.
            return DbContext
                .ObterLista<VeiAcessorioModel>(strSQL, new { Empresa = Empresa })
                .OrderByDescending(x => x.Acessorio.All(char.IsNumber))
                .ThenBy(x => x.Acessorio.ToInt())
                .ToList();
        }

        /// <summary>
        /// Only an active accessory is returned, so an inactive one behaves as not found. When a
        /// Conexao is passed, MapeiaPropriedadesParaSQL writes the parameter values into the SQL
        /// text and the query runs through Conexao.GetInstance(). Otherwise DbContext binds the
        /// values.
        /// </summary>
        public VeiAcessorioModel GetVeiAcessorioSelecionado(int Empresa, string Acessorio, Conexao Conexao = null)
        {
            var strSQL = GetSelectString() + " where EMPRESA = :Empresa and (INATIVO_CONSULTAS = 'N' or INATIVO_CONSULTAS is null) and Acessorio = :Acessorio order by ACESSORIO";

            if (Conexao != null)
            {
                var parameters = new
                {
                    Empresa = Empresa,
                    Acessorio = Acessorio
                };

                strSQL = Conexao.GetInstance().MapeiaPropriedadesParaSQL(strSQL, parameters);
                return Conexao.GetInstance().Obter<VeiAcessorioModel>(strSQL);
            }

            return DbContext.Obter<VeiAcessorioModel>(strSQL, new
            {
                Empresa = Empresa,
                Acessorio = Acessorio
            });
        }
        public List<VeiAcessorioModel> RetornaListaAcessorio(int Empresa)
        {
            // This uses the same active filter without the code, giving every active accessory of
            // the company in code order.
            var strSQL = GetSelectString() + " where EMPRESA = :Empresa and (INATIVO_CONSULTAS = 'N' or INATIVO_CONSULTAS is null) order by ACESSORIO";

            return DbContext.ObterLista<VeiAcessorioModel>(strSQL, new
            {
                Empresa = Empresa
            });
        }

        /// <summary>
        /// The trailing space after the table name lets callers append WHERE directly. Both
        /// subqueries are scalar. DescItem is null when no stock item matches. QuantidadeAlocadaKit
        /// is null when CODIGO_DO_KIT is null, because an equality with NULL is never true.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa,
                        ACESSORIO as Acessorio,
                        ITEM_ESTOQUE as ItemEstoque,
                        DES_ACESSORIO as DesAcessorio,
                        VAL_ACESSORIO as ValAcessorio,
                        INATIVO_CONSULTAS as InativoConsultas,
                        VAL_MINIMO as ValMinimo,
                        APLICACAO as Aplicacao,
                        CODIGO_DO_KIT as CodigoDoKit,
                       (select   DES_ITEM_ESTOQUE  from PEC_ITEM_ESTOQUE where EMPRESA = VEI_ACESSORIO.EMPRESA and ITEM_ESTOQUE = VEI_ACESSORIO.ITEM_ESTOQUE ) DescItem,
                       (select QUANTIDADE from VEI_KIT_ACESSORIO_ITEM where empresa = VEI_ACESSORIO.EMPRESA and acessorio = VEI_ACESSORIO.ACESSORIO and KIT = VEI_ACESSORIO.CODIGO_DO_KIT) QuantidadeAlocadaKit
                     from VEI_ACESSORIO ";
        }

        public void PostVeiAcessorio(VeiAcessorioModel model)
        {
            var strSQL = @"insert into VEI_ACESSORIO 
                                ( EMPRESA , ACESSORIO , ITEM_ESTOQUE, DES_ACESSORIO , VAL_ACESSORIO, INATIVO_CONSULTAS , VAL_MINIMO, APLICACAO, CODIGO_DO_KIT)
                            values
                                (:Empresa, :Acessorio, :ItemEstoque, :DesAcessorio, :ValAcessorio, :InativoConsultas, :ValMinimo, :Aplicacao, :CodigoDoKit)";
            DbContext.Execute(strSQL, model);

            // This is logged after the insert, with the model passed as both images.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "VEI_ACESSORIO", $"{model.Empresa}-{model.Acessorio}", model, model);
        }

        public void PutVeiAcessorio(VeiAcessorioModel model, string Acessorio)
        {
            // Acessorio is the stored code, and the before image is read by it. model.Acessorio
            // may hold a new code.
            var strSQLAux = GetSelectString() + $" WHERE EMPRESA = {model.Empresa} and ACESSORIO = '{Acessorio?.Replace("'", "''")}'";

            VeiAcessorioModel registroAnterior = Conexao.GetInstance().Obter<VeiAcessorioModel>(strSQLAux);

            var strSQL = @"update VEI_ACESSORIO set
                                ACESSORIO = :Acessorio,
                                ITEM_ESTOQUE = :ItemEstoque,
                                DES_ACESSORIO = :DesAcessorio,
                                VAL_ACESSORIO = :ValAcessorio,
                                INATIVO_CONSULTAS = :InativoConsultas,
                                VAL_MINIMO = :ValMinimo,
                                APLICACAO = :Aplicacao,
                                CODIGO_DO_KIT = :CodigoDoKit
                             where
                                 EMPRESA = :Empresa and
                                 ACESSORIO = :AcessorioAux";
            // AcessorioAux carries the stored code into the WHERE clause while :Acessorio sets the
            // new value, which allows a code to be renamed in one update.
            DbContext.Execute(strSQL, new
            {
                model.Empresa,
                model.Acessorio,
                model.ItemEstoque,
                model.DesAcessorio,
                model.ValAcessorio,
                model.InativoConsultas,
                model.ValMinimo,
                model.Aplicacao,
                model.CodigoDoKit,
                AcessorioAux = Acessorio
            });

            // The log key is built from the new code.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_ACESSORIO", $"{model.Empresa}-{model.Acessorio}", registroAnterior, model);
        }

        public void DeleteVeiAcessorio(int Empresa, string Acessorio)
        {
            var strSQLAux = GetSelectString() + $" WHERE EMPRESA = {Empresa} and ACESSORIO = '{Acessorio?.Replace("'", "''")}'";

            // This is read before deleting so the removed values reach the log, where they are
            // passed as both images.
            VeiAcessorioModel registroAnterior = Conexao.GetInstance().Obter<VeiAcessorioModel>(strSQLAux); 

            var strSQL = @"delete from VEI_ACESSORIO 
                             where
                                 EMPRESA = :Empresa and
                                 ACESSORIO = :Acessorio";
            DbContext.Execute(strSQL, new
            {
                Empresa = Empresa,
                Acessorio = Acessorio,
            });

            _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_ACESSORIO", $"{Empresa}-{Acessorio}", registroAnterior, registroAnterior);
        }

        public Boolean VerificaBanco(int Empresa, string Acessorio)
        {
            var strSQL = GetSelectString() + $" WHERE EMPRESA = {Empresa} AND ACESSORIO = '{Acessorio?.Replace("'", "''")}'";
            var existe = Conexao.GetInstance().Obter<VeiAcessorioModel>(strSQL);

            if (existe == null)
                return false;

            return true;
        }

        public void AtualizarValores(int Empresa)
        {
            // strSQL is run again after the update, so the second read covers the same company's
            // rows with their new values.
            var strSQL = GetSelectString() + $" WHERE EMPRESA = {Empresa}";
            var acessoriosAntes = Conexao.GetInstance().ObterLista<VeiAcessorioModel>(strSQL);

            // Each value becomes the current public price of the linked stock item. It becomes 0
            // when ITEM_ESTOQUE has no match in PEC_ITEM_ESTOQUE for that company, which includes
            // the case where ITEM_ESTOQUE is null.
            var strSQLUpdate = $@"update VEI_ACESSORIO 
                             set VAL_ACESSORIO= (coalesce((select PEC.Preco_Publico_Atual
                             from  PEC_ITEM_ESTOQUE PEC 
                             where PEC.EMPRESA = VEI_ACESSORIO.EMPRESA
                                and  PEC.EMPRESA= :Empresa
                                and   PEC.ITEM_ESTOQUE = VEI_ACESSORIO.ITEM_ESTOQUE),0))
                             where VEI_ACESSORIO.EMPRESA = :Empresa";

            DbContext.Execute(strSQLUpdate, new
            {
                Empresa = Empresa
            });

            var acessoriosDepois = Conexao.GetInstance().ObterLista<VeiAcessorioModel>(strSQL);

            // Each row is paired by code across the two reads, and only real changes are logged.
            // For example, 150 to 180 is logged, while 150 to 150 is not. A row missing from the
            // second read is skipped.
            foreach (VeiAcessorioModel acessorio in acessoriosAntes)
            {
                VeiAcessorioModel acessorioDepois = acessoriosDepois.Find(x => x.Empresa == Empresa && x.Acessorio == acessorio.Acessorio);

                VeiAcessorioModel acessorioAntes = acessoriosAntes.Find(x => x.Empresa == Empresa && x.Acessorio == acessorio.Acessorio);
                if (acessorioAntes != null && (acessorioDepois != null && acessorioAntes.ValAcessorio != acessorioDepois.ValAcessorio))
                {
                    _funcoesGerais.GravaLogAlteracao(Empresa, 1, "A", "VEI_ACESSORIO", $"{Empresa}-{acessorio.Acessorio}", acessorioAntes, acessorioDepois);
                }
            }
        }

        /// <summary>
        /// Returns only the code and description, and includes inactive accessories.
        /// </summary>
        public List<VeiAcessorio> GetAcessorio(int empresa)
        {
            var sql = @" select DES_ACESSORIO as DesAcessorio, 
                                ACESSORIO as Acessorio 
                         from VEI_ACESSORIO 
                                where EMPRESA = :empresa 
                                   order by ACESSORIO";

            return DbContext.ObterLista<VeiAcessorio>(sql, new
            {
                empresa = empresa
            });
        }

        public List<AcessoriosAprovGerencialModel> ObterAcessoriosAprGerencial(int empresa, int revenda, int proposta, int negociacao)
        {
            // Joins the negotiation rows to VEI_ACESSORIO for descriptions. The value and Somar
            // come from the negotiation row, not from the accessory.
            var sql = @"select 
                            AN.NEGOCIACAO AS Negociacao,
                            AC.ACESSORIO AS Acessorio,  
                            AC.DES_ACESSORIO AS Descricao, 
                            AN.VAL_ACESSORIO AS Valor, 
                            AN.SOMAR as Somar
                            from VEI_ACESSORIO_NEGOCIACAO AN 
                           inner join VEI_ACESSORIO AC on(AC.EMPRESA = AN.EMPRESA and AC.ACESSORIO = AN.ACESSORIO) 
                            where AN.EMPRESA = :empresa
                            and AN.REVENDA = :revenda
                            and AN.PROPOSTA = :proposta
                            and AN.NEGOCIACAO = :negociacao ";

            return DbContext.ObterLista<AcessoriosAprovGerencialModel>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Proposta = proposta,
                Negociacao = negociacao
            });
        }
    }
}
