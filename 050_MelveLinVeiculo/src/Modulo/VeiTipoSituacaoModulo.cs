/*
 * Maintains the vehicle situation table VEI_SITUACAO for each company, and reads the allowed
 * destination situations from VEI_SITUACAO_DESTINO. Every statement goes through the
 * Conexao.GetInstance() connection. Inserts and updates bind model properties as named parameters,
 * while company numbers and situation codes in WHERE clauses are written into the SQL text, with
 * codes first passed through EscapaTexto. Put and DeleteSituacao read the current row before
 * changing it, so FuncoesGerais.GravaLogAlteracao receives the row as it was along with the new
 * values, keyed "empresa-situacao".
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Attributes;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiTipoSituacaoModulo
    {
        public DataSet DataSet { get; private set; }
        /// <summary>
        /// Writes the change log after each insert, update and delete.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public List<VeiTipoSituacaoModel> Get(int empresa)
        {
            // The company is an int, so it is written straight into the text; rows are ordered by
            // situation code.
            var command = $@"{GetSelectString()} WHERE EMPRESA = {empresa} ORDER BY SITUACAO";

            var data = Conexao.GetInstance().ObterLista<VeiTipoSituacaoModel>(command);

            return data;
        }

        // COMANDO SELECT EMPRESA //
        private static string GetSelectString()
        {
            // Each alias matches a VeiTipoSituacaoModel property so rows map by name; for example,
            // PRAZO_CONSIDERA_VD is read into PrazoConsideraVenda.
            return @$"SELECT EMPRESA AS Empresa,
                            SITUACAO AS Situacao,
                            DES_SITUACAO AS DesSituacao,
                            LOCALIZACAO AS Localizacao,
                            DISP_VENDA AS DispVenda,
                            DISP_GARANTIA AS DispGarantia,
                            DISP_OUTRA_SAIDA AS DispOutraSaida,
                            ACEITA_LANCAMENTO AS AceitaLancamento,
                            AUTORIZAR_ABRIR_OS_EXT AS AutorizarAbrirOsExt,
                            AUTORIZAR_ABRIR_OS_INT AS AutorizarAbrirOsInt,
                            AUTORIZAR_ABRIR_OS_REV AS AutorizarAbrirOsRev,
                            AUTORIZAR_ABRIR_OS_GAR AS AutorizarAbrirOsGar,
                            PRAZO_CONSIDERA_VD AS PrazoConsideraVenda,
                            DISP_ENTRADA AS DispEntrada,
                            STATUS_SALESFORCE AS StatusSalesForce
                            FROM VEI_SITUACAO";
        }

        /// <summary>
        /// Doubles each single quote so a code can sit inside a quoted SQL literal; for example,
        /// A'B becomes A''B. Null stays null and then prints as nothing between the quotes.
        /// </summary>
        private static string EscapaTexto(string valor)
        {
            return valor?.Replace("'", "''");
        }

        public List<VeiTipoSituacaoRelacaoModel> GetRelacaoSituacaoDestino(int empresa, string situacao)
        {
            // Lists the destination codes recorded for one situation of one company.
            string command = $@"SELECT EMPRESA AS empresa, SITUACAO AS situacao, SITUACAO_DESTINO AS situacaoDestino FROM VEI_SITUACAO_DESTINO WHERE EMPRESA = {empresa} AND SITUACAO = '{EscapaTexto(situacao)}'";
            var data = Conexao.GetInstance().ObterLista<VeiTipoSituacaoRelacaoModel>(command);
            return data;
        }

        public bool VerificaBanco(string situacao)
        {
            // Matches on the code alone, with no company filter, so a code used by any company
            // returns true.
            var command = GetSelectString() + " WHERE SITUACAO = '" + EscapaTexto(situacao) + "'";
            var data = Conexao.GetInstance().Obter<VeiTipoSituacaoModel>(command);
            return data != null;
        }

        public void Post(VeiTipoSituacaoModel model)
        {
            var command =
                @$"INSERT INTO VEI_SITUACAO ( EMPRESA,
                                                            SITUACAO,
                                                            DES_SITUACAO,
                                                            LOCALIZACAO,
                                                            DISP_VENDA,
                                                            DISP_GARANTIA,
                                                            DISP_OUTRA_SAIDA,
                                                            ACEITA_LANCAMENTO,
                                                            AUTORIZAR_ABRIR_OS_EXT,
                                                            AUTORIZAR_ABRIR_OS_INT,
                                                            AUTORIZAR_ABRIR_OS_REV,
                                                            AUTORIZAR_ABRIR_OS_GAR,
                                                            PRAZO_CONSIDERA_VD,
                                                            DISP_ENTRADA,
                                                            STATUS_SALESFORCE )
                                                            VALUES ( :Empresa, :Situacao,
                                                            :DesSituacao, :Localizacao,
                                                            :DispVenda, :DispGarantia,
                                                            :DispOutraSaida, :AceitaLancamento, :AutorizarAbrirOsExt,
                                                            :AutorizarAbrirOsInt, :AutorizarAbrirOsRev, :AutorizarAbrirOsGar,
                                                            :PrazoConsideraVenda, :DispEntrada, :StatusSalesforce )";

            // Model properties fill the named parameters by name.
            Conexao.GetInstance().Execute(command, model);
            // There is no prior row, so the new model is logged as both images with "I".
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "VEI_SITUACAO", $"{model.Empresa}-{model.Situacao}", model, model);
        }

        public void Put(VeiTipoSituacaoModel model, string situacaoUpdate)
        {
            // The before image is read using the old code in situacaoUpdate, so a renamed code
            // still finds the row as it was before the change.
            var command = GetSelectString() + $" WHERE EMPRESA = {model.Empresa} and SITUACAO = '{EscapaTexto(situacaoUpdate)}'";
            VeiTipoSituacaoModel modelOriginal = Conexao.GetInstance().Obter<VeiTipoSituacaoModel>(command);
            
            // The SET list includes SITUACAO, so a renamed code is written here, while the WHERE
            // clause still matches the old code in situacaoUpdate. EMPRESA is only matched, never
            // set.
            var command1 =
                @"UPDATE VEI_SITUACAO SET SITUACAO = :Situacao,
                                                        LOCALIZACAO = :Localizacao,  
                                                        DES_SITUACAO = :DesSituacao,
                                                        DISP_VENDA = :DispVenda,  
                                                        DISP_GARANTIA = :DispGarantia,  
                                                        DISP_OUTRA_SAIDA = :DispOutraSaida,  
                                                        ACEITA_LANCAMENTO = :AceitaLancamento,  
                                                        AUTORIZAR_ABRIR_OS_EXT = :AutorizarAbrirOsExt,  
                                                        AUTORIZAR_ABRIR_OS_INT = :AutorizarAbrirOsInt,  
                                                        AUTORIZAR_ABRIR_OS_REV = :AutorizarAbrirOsRev,  
                                                        AUTORIZAR_ABRIR_OS_GAR = :AutorizarAbrirOsGar,  
                                                        PRAZO_CONSIDERA_VD = :PrazoConsideraVenda,  
                                                        DISP_ENTRADA = :DispEntrada,  
                                                        STATUS_SALESFORCE = :StatusSalesforce 
                                                            WHERE 
                                                                EMPRESA = :Empresa 
                                                                AND SITUACAO = '" + EscapaTexto(situacaoUpdate) + "'";
            Conexao.GetInstance().Execute(command1, model);
            // Logged under the old code, with the row read before the update as the before image
            // and the incoming model as the after image.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_SITUACAO", $"{model.Empresa}-{situacaoUpdate}", modelOriginal, model);
        }

        public void DeleteSituacao(int empresa, string situacao)
        {
            var command = GetSelectString() + $" WHERE EMPRESA = {empresa} and SITUACAO = '{EscapaTexto(situacao)}'";
            // Read before the delete so the log keeps the removed row.
            VeiTipoSituacaoModel model = Conexao.GetInstance().Obter<VeiTipoSituacaoModel>(command);
            
            var command1 = $"DELETE FROM VEI_SITUACAO WHERE EMPRESA = {empresa} AND SITUACAO = '{EscapaTexto(situacao)}'";
            // ManipulasiData runs a plain text command; all values are already inline, so no
            // parameter object is passed.
            Conexao.GetInstance().ManipulasiData(command1);
            // The deleted row is passed as both images with "E".
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_SITUACAO", $"{empresa}-{situacao}", model, model);
        }

    }
}
