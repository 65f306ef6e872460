/*
 * Reads and maintains VEI_ACABAMENTO rows, keyed by company (EMPRESA) and ACABAMENTO code. The
 * reads share the column list from GetSelectString. Each write runs its SQL first and then passes
 * before and after images to FuncoesGerais.GravaLogAlteracao; the update and the delete read the
 * current row before changing it. VerificaBanco checks whether a key exists, and
 * SelRegistroAcabamento builds and runs a SelRegistro lookup over the same table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Utils;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.CRM;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiAcabamentoModulo
    {
        /// <summary>
        /// Shared by the write methods to record each change after its SQL has run.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public List<VeiAcabamentoModel> GetVeiAcabamento(int Empresa)
        {
            // Company is an int, so it goes straight into the text; the rows come back sorted by
            // code.
            var strSQL = GetSelectString() + $" WHERE EMPRESA = {Empresa} ORDER BY ACABAMENTO";
            return Conexao.GetInstance().ObterLista<VeiAcabamentoModel>(strSQL);
        }

        /// <summary>
        /// The aliases map columns to VeiAcabamentoModel properties. Callers append their own WHERE
        /// clause, which needs the leading space they add.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa,
                        ACABAMENTO as Acabamento,
                        DES_ACABAMENTO as DesAcabamento
                     from VEI_ACABAMENTO";
        }

        public void PostVeiAcabamento(VeiAcabamentoModel model)
        {
            var strSQL = @"insert into VEI_ACABAMENTO 
                                ( EMPRESA , ACABAMENTO , DES_ACABAMENTO )
                            values
                                (:Empresa, :Acabamento, :DesAcabamento)";
            Conexao.GetInstance().Execute(strSQL, model);

            // The inserted model is passed as both the before and the after image, with the key
            // written as empresa-code, for example 3-AB.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "VEI_ACABAMENTO", $"{model.Empresa}-{model.Acabamento}", model, model);
        }

        public void PutVeiAcabamento(VeiAcabamentoModel model, string Acabamento)
        {
            // Acabamento is the stored key and can differ from model.Acabamento when the code is
            // being renamed. Quotes are doubled so that a value such as O'X stays inside the
            // literal.
            var strSQLAux = GetSelectString() + $" WHERE EMPRESA = {model.Empresa} and ACABAMENTO = '{Acabamento?.Replace("'", "''")}'";

            // This is read before the update so the log receives the old values.
            VeiAcabamentoModel registroAnterior = Conexao.GetInstance().Obter<VeiAcabamentoModel>(strSQLAux);

            // The old key is concatenated into the WHERE clause while the :Acabamento parameter
            // sets the new code, which is what lets the key change in one statement.
            var strSQL = @"update VEI_ACABAMENTO set
                                 ACABAMENTO = :Acabamento,
                                 DES_ACABAMENTO = :DesAcabamento
                            where
                                 EMPRESA = :Empresa and
                                 ACABAMENTO = '" + Acabamento?.Replace("'", "''") + "'";
            Conexao.GetInstance().Execute(strSQL, model);

            // The log key uses the new code from the model, not the Acabamento argument.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_ACABAMENTO", $"{model.Empresa}-{model.Acabamento}", registroAnterior, model);
        }

        public void DeleteVeiAcabamento(int Empresa, string Acabamento)
        {
            var strSQLAux = GetSelectString() + $" WHERE EMPRESA = {Empresa} and ACABAMENTO = '{Acabamento?.Replace("'", "''")}'";

            // This is captured before the delete, since the row cannot be read afterwards, and it
            // is logged as both images.
            VeiAcabamentoModel registroAnterior = Conexao.GetInstance().Obter<VeiAcabamentoModel>(strSQLAux); ;

            var strSQL = $@"delete from VEI_ACABAMENTO 
                             where
                                 EMPRESA = {Empresa} and
                                 ACABAMENTO = '{Acabamento?.Replace("'", "''")}'";
            Conexao.GetInstance().ManipulasiData(strSQL);

            _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_ACABAMENTO", $"{Empresa}-{Acabamento}", registroAnterior, registroAnterior);
        }

        public Boolean VerificaBanco(int Empresa, string Acabamento)
        {
            var strSQL = GetSelectString() + $" where EMPRESA = {Empresa} and ACABAMENTO = '{Acabamento?.Replace("'", "''")}'";
            var existe = Conexao.GetInstance().Obter<VeiAcabamentoModel>(strSQL);

            // A null result from Obter is treated as meaning no row exists for this key.
            if (existe == null)
                return false;

            return true;
        }

        public SelRegistro SelRegistroAcabamento(SelRegistroEmpModel request)
        {
            var Selecionados = request.Selecionados;
            SelRegistro selRegistro = new SelRegistro();

            selRegistro.fChaveTipoString = true;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCampoChave = "Acabamento";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.Colunas = new string[] { "Acabamento", "Descrição" };
            // :Empresa is bound from request, which is set as Parameters below. The list is
            // ordered by description, while the key column is ACABAMENTO.
            selRegistro.fCommandText = @"  SELECT  ACABAMENTO,
                                            DES_ACABAMENTO
                                    FROM    VEI_ACABAMENTO
                                    WHERE   EMPRESA = :Empresa
                                    ORDER   BY DES_ACABAMENTO";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = Selecionados;
            selRegistro.Parameters = request;
            // The lookup runs here, after every field above is set, and the filled object is
            // returned.
            selRegistro.execute();

            return selRegistro;
        }

    }
}
