/*
 * Maintains the direct-sale type table VEI_TIPO_VENDA_DIRETA for each company: listing, insert,
 * update, delete, an existence check and a picker. Statements run on the Conexao singleton. Model
 * values are bound as named parameters, while the company and escaped codes are written into WHERE
 * text. After each write, FuncoesGerais.GravaLogAlteracao is called under the key "empresa-tipo",
 * with update and delete reading the row first so the log has the earlier values.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiTipoVendaDiretaModulo
    {
        /// <summary>
        /// Records the change log after each write.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        public List<VeiTipoVendaDiretaModel> GetVeiTipoVendaDireta(int Empresa)
        {
            // Rows for the company come back ordered by TIPO_VENDA_VD.
            string command = $@"{GetSelectString()} where EMPRESA = {Empresa} order by TIPO_VENDA_VD ";
            var data = Conexao.GetInstance().ObterLista<VeiTipoVendaDiretaModel>(command);            
            return data;
        }
        private static string GetSelectString()
        {
            return @"SELECT EMPRESA as Empresa,
                            TIPO_VENDA_VD as TipoVendaVd,
                            DESCRICAO_VD as DescricaoVd
                     FROM VEI_TIPO_VENDA_DIRETA ";
        }

        /// <summary>
        /// Doubles single quotes so a code fits inside a quoted literal; for example, A'B becomes
        /// A''B. Null stays null.
        /// </summary>
        private static string EscapaTexto(string valor)
        {
            return valor?.Replace("'", "''");
        }

        public void PostVeiTipoVendaDireta(VeiTipoVendaDiretaModel model)
        {
            var command = @"INSERT INTO VEI_TIPO_VENDA_DIRETA ( EMPRESA, TIPO_VENDA_VD, DESCRICAO_VD ) 
                             VALUES (:Empresa, :TipoVendaVd, :DescricaoVd)";
            Conexao.GetInstance().Execute(command, model);
            // There is no prior row, so the model serves as both images with "I".
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "VEI_TIPO_VENDA_DIRETA", $"{model.Empresa}-{model.TipoVendaVd}", model, model);
        }

        public void PutVeiTipoVendaDireta(VeiTipoVendaDiretaModel model, string TipoVendaVd)
        {
            // The before image is read with the old TipoVendaVd argument, the same key the update
            // below matches on.
            var command = GetSelectString() + $" WHERE EMPRESA = {model.Empresa} and TIPO_VENDA_VD = '{EscapaTexto(TipoVendaVd)}'";
            VeiTipoVendaDiretaModel modelOriginal = Conexao.GetInstance().Obter<VeiTipoVendaDiretaModel>(command);
            
            // The SET clause can rename TIPO_VENDA_VD while the WHERE clause matches the old code
            // passed in. EMPRESA is only matched, never set.
            var command1 = @"UPDATE VEI_TIPO_VENDA_DIRETA SET 
                                TIPO_VENDA_VD = :TipoVendaVd,
                                DESCRICAO_VD = :DescricaoVd
                             WHERE
                                EMPRESA = :Empresa and 
                                TIPO_VENDA_VD = '" + EscapaTexto(TipoVendaVd) + "'";
            Conexao.GetInstance().Execute(command1, model);
            // Logged under the old code, with the earlier read as the before image.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_TIPO_VENDA_DIRETA", $"{model.Empresa}-{TipoVendaVd}", modelOriginal, model);
        }

        public void DeleteVeiTipoVendaDireta(int Empresa, string TipoVendaVd)
        {
            var command = GetSelectString() + $" WHERE EMPRESA = {Empresa} and TIPO_VENDA_VD = '{EscapaTexto(TipoVendaVd)}'";
            // Read first so the log keeps the deleted row's values; it is passed as both images
            // with "E".
            VeiTipoVendaDiretaModel model = Conexao.GetInstance().Obter<VeiTipoVendaDiretaModel>(command);
            
            var command1 = $@"DELETE FROM VEI_TIPO_VENDA_DIRETA where EMPRESA = {Empresa} and TIPO_VENDA_VD = '{EscapaTexto(TipoVendaVd)}' ";
            Conexao.GetInstance().ManipulasiData(command1);
            _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_TIPO_VENDA_DIRETA", $"{Empresa}-{TipoVendaVd}", model, model);
        }

        public bool VerificaBanco(int Empresa, string TipoVendaVd)
        {
            // Scoped to one company, unlike the situation check: true only when that company
            // already has the code.
            var command = GetSelectString() + $" where EMPRESA = {Empresa} and TIPO_VENDA_VD = '{EscapaTexto(TipoVendaVd)}' ";
            var data = Conexao.GetInstance().Obter<VeiTipoVendaDiretaModel>(command);
            return data != null;
        }

        /// <summary>
        /// Builds and runs a picker over the company's direct-sale types, single choice by default.
        /// Key values are not flagged as text. Fields in a record are split by "." and records by
        /// ",".
        /// </summary>
        public SelRegistro SelRegistroTipoDeVendaDireta(SelRegistroTipoDeVendaDiretaRequestModel pFiltro, bool multiplaEscolha = false)
        {
            string command =
                $@" SELECT TIPO_VENDA_VD as TipoVendaVd,
                                 DESCRICAO_VD as DescricaoVd
                            FROM VEI_TIPO_VENDA_DIRETA 
                           WHERE EMPRESA = {pFiltro.Empresa}";

            SelRegistro selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Tipo",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = command,
                Colunas = new[] { "Tipo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            // Runs the picker before returning it, as the user picker does.
            selRegistro.execute();
            return selRegistro;
        }
    }
}
