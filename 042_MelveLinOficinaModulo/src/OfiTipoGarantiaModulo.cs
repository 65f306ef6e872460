/*
 * Maintains warranty types per company in OFI_TIPO_GARANTIA and configures a selector over them.
 * It goes through the Conexao singleton rather than a module base class. Most statements are built
 * as text, with the company number written in and the type code quoted inline, while the insert
 * and the new values of an update are bound from the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;

namespace MelveLin.Oficina.Modulo
{
    public class OfiTipoGarantiaModulo
    {
        private string GetSelect(int empresa)
        {
            // Always filtered by company, so callers append further conditions starting with
            // "and".
            return $@"select EMPRESA as Empresa,
                        TIPO_GARANTIA as TipoGarantia,
                        DES_TIPO_GARANTIA as DesTipoGarantia
                        from OFI_TIPO_GARANTIA where EMPRESA = {empresa}";
        }

        public List<OfiTipoGarantiaModel> GetOfiTipoGarantia(int empresa)
        {
            string sqlCommand = GetSelect(empresa) + " order by TIPO_GARANTIA";

            return Conexao.GetInstance().ObterLista<OfiTipoGarantiaModel>(sqlCommand, false);
        }

        public bool VerificaBanco(int empresa, string tipoGarantia)
        {
            // Single quotes in the code are doubled before it is placed between quotes, so O'X
            // becomes 'O''X'. The method returns true when a matching row comes back.
            var consulta = this.GetSelect(empresa) + " and TIPO_GARANTIA = '" + tipoGarantia?.Replace("'", "''") + "'";
            return Conexao.GetInstance().Obter<OfiTipoGarantiaModel>(consulta, true) != null;
        }

        public void PostOfiTipoGarantia(OfiTipoGarantiaModel model)
        {
            var sqlCommand = @"insert into OFI_TIPO_GARANTIA 
                                     ( EMPRESA , TIPO_GARANTIA , DES_TIPO_GARANTIA )
                                    values
                                     (:Empresa, :TipoGarantia, :DesTipoGarantia)";

            Conexao.GetInstance().Execute<OfiTipoGarantiaModel>(sqlCommand, model);
        }

        public void PutOfiTipoGarantia(OfiTipoGarantiaModel model, int empresa, string tipoGarantia)
        {
            // Finds the row by company and old code and writes the new code and description from
            // the model; EMPRESA itself is not changed.
            var sqlCommand = $@"update OFI_TIPO_GARANTIA set
                                     TIPO_GARANTIA = :TipoGarantia,
                                     DES_TIPO_GARANTIA = :DesTipoGarantia
                                    where
                                     EMPRESA = {empresa} and
                                     TIPO_GARANTIA = '{tipoGarantia?.Replace("'", "''")}'";

            Conexao.GetInstance().Execute<OfiTipoGarantiaModel>(sqlCommand, model);
        }

        public void DeleteOfiTipoGarantia(int empresa, string tipoGarantia)
        {
            var sqlCommand = $@"delete from OFI_TIPO_GARANTIA where EMPRESA = {empresa} and TIPO_GARANTIA = '{tipoGarantia?.Replace("'", "''")}'";

            // ManipulasiData runs the finished text, with no parameters.
            Conexao.GetInstance().ManipulasiData(sqlCommand);
        }

        public Utils.CNPComponentes.SelRegistro  SelRegistroTipoGarantia(SelRegistroTipoGarantiaRequestModel pFiltro, bool fMultiplaEscolha)
        {
            string sqlCommand = $@"SELECT TIPO_GARANTIA TipoGarantia,
                                DES_TIPO_GARANTIA DesTipoGarantia
                                FROM OFI_TIPO_GARANTIA
                                WHERE EMPRESA = {pFiltro.Empresa}
                                ORDER BY TIPO_GARANTIA";

            // Works like the fleet-type selector, but with ';' between fields and multiple choice
            // set by the caller.
            Utils.CNPComponentes.SelRegistro selRegistro = new Utils.CNPComponentes.SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Tipo de Garantia",
                fCampoDescricao = "Descrição Tipo Garantia",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = sqlCommand,
                Colunas = new string[] { "Tipo de Garantia", "Descrição Tipo Garantia" },
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            selRegistro.execute();
            return selRegistro;
        }
    }
}
