/*
 * Stops a salesperson from attending while they have overdue open contacts. One variant covers all
 * contacts and the other only those of one client. Each variant first reads its own flag from
 * PEC_PARAMETRO for the company/branch, then gets the overdue contacts as comma-joined text from
 * ListaContatosEmAbertoDoVendedor, then checks function 153 through UsuariosModulo.VerificaFuncao.
 * It throws a BeltaroException only when the flag is 'S', the list is not empty and the function
 * answer is 'N'. With abrirModal, the exception carries a dialog and statusCode 208 in place of
 * the plain message.
 */
using System;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    public class GerVendedorAtendimento : BaseModulo
    {

        /// <summary>
        /// When nothing blocks the salesperson, the method returns without any effect. abrirModal
        /// only chooses which of the two exceptions is thrown.
        /// </summary>
        public void VerificaSeVendedorTemBloqueioParaAtendimento(IdentificadorBaseAtendimentoModel dadosOperacao, DateTime dataProcessamento, bool abrirModal = false)
        {
            if (ConfiguradoParaBloquearTelaDeAtendimento(dadosOperacao))
            {
                var contatosEmAberto = ListaContatosEmAbertoDoVendedor(dadosOperacao.Empresa, dadosOperacao.Revenda, dadosOperacao.Usuario, 'P', dataProcessamento);

                if (!string.IsNullOrEmpty(contatosEmAberto))
                {
                    var possuiFuncao = UsuariosModulo.VerificaFuncao(dadosOperacao.Usuario, 153);

                    if (possuiFuncao.UsuarioPossuiFuncao == "N")
                    {
                        if (abrirModal)
                        {
                            var confirmacao = ConfiguracoesComunsDeDialogo.DialogoOk($"Vendedor possui atendimentos com prazo de validade expirado. (Função: {"153"})" + "\r\n" + $"Contatos: ({contatosEmAberto})");
                            throw new BeltaroException("Operação necessita de confirmação", statusCode: 208, source: confirmacao);
                        }
                        throw new BeltaroException($"Vendedor possui atendimentos com prazo de validade expirado. (Função: {"153"})" + "\r\n" + $"Contatos: ({contatosEmAberto})");
                    }

                }
            }
        }
        
        
        /// <summary>
        /// Selects contacts of origin tipoOrigem with SITUACAO 0 or 1 and DTA_VALIDADE before
        /// dataProcessamento. Each contact must belong to the salesperson linked to usuario in
        /// FAT_VENDEDOR, and no OFI_ORDEM_SERVICO row may reference it. Contacts 12 and 15 come
        /// back as '12, 15', and no match gives an empty string.
        /// </summary>
        public string ListaContatosEmAbertoDoVendedor(int empresa, int revenda, int usuario, char tipoOrigem, DateTime dataProcessamento, int? cliente = null)
        {
            var sql = @"SELECT ATE.CONTATO Contato FROM OFI_ATENDIMENTO ATE 
                         INNER JOIN FAT_VENDEDOR VEND ON VEND.EMPRESA = ATE.EMPRESA AND VEND.REVENDA = ATE.REVENDA AND VEND.VENDEDOR = ATE.VENDEDOR
                         WHERE ATE.EMPRESA = :empresa AND ATE.REVENDA = :revenda AND VEND.USUARIO = :usuario AND ATE.ORIGEM = :tipoOrigem AND ATE.SITUACAO IN (0, 1) ";

            // The client filter is added only when cliente has a value. The cliente parameter is
            // passed even when null, and then no placeholder uses it.
            if (cliente is not null)
            {
                sql += @" AND ATE.CLIENTE_EMISSAO_NF = :cliente ";
            }
            
            sql += @" AND ATE.DTA_VALIDADE < :dataProcessamento AND NOT EXISTS (SELECT CONTATO FROM OFI_ORDEM_SERVICO WHERE EMPRESA = ATE.EMPRESA AND REVENDA = ATE.REVENDA AND CONTATO = ATE.CONTATO)";

            var listItems = DbContext.ObterLista<PecListContato>(sql, new { empresa, revenda, usuario, tipoOrigem, dataProcessamento, cliente});

            var contatosEmAberto = "";
            var virgula = "";

            foreach (var item in listItems)
            {
                // virgula is empty for the first item and ', ' afterwards, so the text never
                // starts with a separator.
                contatosEmAberto += virgula + item.Contato.ToString();
                virgula = ", ";
            }

            return contatosEmAberto;
        }

        private bool ConfiguradoParaBloquearTelaDeAtendimento(IdentificadorBaseAtendimentoModel dadosOperacao)
        {
            var sql = @"SELECT BLOQUEAR_TELA_ATENDIMENTO FROM PEC_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            // dadosOperacao itself is the parameter object, so its Empresa and Revenda values fill
            // :Empresa and :Revenda. A null result, or any value other than 'S', means no block.
            var ativo = DbContext.ObterScalar<char?>(sql, dadosOperacao);
            return ativo == 'S';
        }
        
        private bool ConfiguradoParaBloquearTelaAtendimentosVencidosCliente(IdentificadorBaseAtendimentoModel dadosOperacao)
        {
            var sql = @"SELECT BLOQ_ATEND_VENCIDO_CLIENTE FROM PEC_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            var ativo = DbContext.ObterScalar<char?>(sql, dadosOperacao);
            return ativo == 'S';
        }
        
        /// <summary>
        /// Follows the same flow as VerificaSeVendedorTemBloqueioParaAtendimento, but uses the
        /// BLOQ_ATEND_VENCIDO_CLIENTE flag and counts only contacts whose CLIENTE_EMISSAO_NF is
        /// cliente. The plain message says 'Contatos do Cliente'.
        /// </summary>
        public void VerificaSeVendedorTemBloqueioParaAtendimentoDoCliente(IdentificadorBaseAtendimentoModel dadosOperacao, int cliente, DateTime dataProcessamento, bool abrirModal = false)
        {
            if (ConfiguradoParaBloquearTelaAtendimentosVencidosCliente(dadosOperacao))
            {
                var contatosEmAberto = ListaContatosEmAbertoDoVendedor(dadosOperacao.Empresa, dadosOperacao.Revenda, dadosOperacao.Usuario, 'P', dataProcessamento, cliente);

                if (!string.IsNullOrEmpty(contatosEmAberto))
                {
                    var possuiFuncao = UsuariosModulo.VerificaFuncao(dadosOperacao.Usuario, 153);

                    if (possuiFuncao.UsuarioPossuiFuncao == "N")
                    {
                        if (abrirModal)
                        {
                            var confirmacao = ConfiguracoesComunsDeDialogo.DialogoOk($"Vendedor possui atendimentos com prazo de validade expirado. (Função: {"153"})" + "\r\n" + $"Contatos: ({contatosEmAberto})");
                            throw new BeltaroException("Operação necessita de confirmação", statusCode: 208, source: confirmacao);
                        }
                        throw new BeltaroException($"Vendedor possui atendimentos com prazo de validade expirado. (Função: {"153"})" + "\r\n" + $"Contatos do Cliente: ({contatosEmAberto})");
                    }

                }
            }
        }
    }
}
