/*
 * Lists the stock movements of one item across service orders during one calendar month, after
 * checking that the user holds function 15. The query joins OFI_PECA_OS to the service-type and
 * mechanic tables on the company and store keys, so a movement without a matching type or mechanic
 * does not appear.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public class OfiPecaOrdemServicoModulo
    {
        #region Métodos Estáticos
        public static List<OfiPecaOrdemServicoMovimentacaoModel> ListaOrdemServicoMovimentacao(int empresa, int revenda, int codigoItem, int codigoUsuario, int ano, int mes)
        {
            // The check runs before any query. A user without the function gets a BeltaroException
            // whose text includes the function's description.
            RespostaFuncao respostaFuncao = UsuariosModulo.VerificaFuncao(codigoUsuario, 15);

            if (respostaFuncao.UsuarioPossuiFuncao != "S")
                throw new BeltaroException("Você não tem a função 15 - " + respostaFuncao.DescricaoFuncao + " para consultar esse serviço.");

            // An invalid year or month makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            DateTime dataIni = new DateTime(ano, mes, 1);
            // All values are interpolated into the text. The range runs from midnight on the 1st
            // to one hour before the next month starts; for mes = 3, that is 23:00 on the last day
            // of month 3. Dates are formatted by CNPUtils.DataPSql for the active database.
            string query = @$"SELECT
                        PECAOS.DTA_REQUISICAO DataRequisicao,
                        PECAOS.NRO_OS NumeroOrdemServico,
                        TIPO.TIPO_SERVICO_OS TipoServicoOS, 
                        PECAOS.QUANTIDADE Quantidade, 
                        PECAOS.VAL_UNITARIO ValorUnitario, 
                        MEC.NOME NomeMecanico
                    FROM
                        OFI_PECA_OS      PECAOS,
                        OFI_TIPO_SERVICO TIPO,
                        OFI_MECANICO     MEC 
                    WHERE TIPO.EMPRESA = PECAOS.EMPRESA
                        AND TIPO.REVENDA = PECAOS.REVENDA
                        AND TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO
                        AND MEC.EMPRESA = PECAOS.EMPRESA
                        AND MEC.REVENDA = PECAOS.REVENDA
                        AND MEC.MECANICO = PECAOS.MECANICO
                        AND PECAOS.EMPRESA = {empresa}
                        AND PECAOS.REVENDA = {revenda}
                        AND PECAOS.ITEM_ESTOQUE = {codigoItem}
                        AND PECAOS.DTA_REQUISICAO BETWEEN {CNPUtils.DataPSql(dataIni, Conexao.BancoDados())}
                            AND {CNPUtils.DataPSql(dataIni.AddMonths(1).AddHours(-1), Conexao.BancoDados())}
                    ORDER BY PECAOS.DTA_REQUISICAO";

            return Conexao.GetInstance().ObterLista<OfiPecaOrdemServicoMovimentacaoModel>(query); 
        }
        #endregion
    }
}
