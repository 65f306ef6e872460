/*
 * Builds the data a client registration screen needs, and builds client display data for a service
 * order control. PreparaFrame fills fixed option lists and loads required-field lists for three
 * tables. It then calls AbreConfiguracoes, which sets component states from the user's permissions
 * and from company and branch parameters, and finally queries the category, region, street-type,
 * fleet-size and seller-status lookups. The result object is filled step by step and returned
 * whole; AbreConfiguracoes writes its component settings into that same object rather than
 * returning them. ObterDadosControleServicoOap is static and uses neither instance field; it
 * branches on the request's person type to fill company-document or individual-document fields.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Oficina;
using MelveLin.SisLog;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Geral;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Geral.Compartilhado.Modulos.Cadastro
{
    public partial class ClienteSimplificadoModulo
    {
        /// <summary>
        /// Supplies the PermissaoFuncao and PermissaoMenu checks that AbreConfiguracoes turns into
        /// component states.
        /// </summary>
        private readonly FuncoesGerais funcoes = new MelveLin.Geral.FuncoesGerais();
        /// <summary>
        /// Created once per instance and queried three times by PreparaFrame, once per table name.
        /// </summary>
        private readonly FatCamposObrigatoriosModulo fatCamposObrigatoriosModulo = new FatCamposObrigatoriosModulo();

        /// <summary>
        /// Runs every query on each call with no caching; empresa and revenda scope the parameter
        /// queries, and usuario drives the permission checks and the seller status.
        /// </summary>
        public PreparaFrameResult PreparaFrame(int empresa, int revenda, int usuario)
        {
            var result = new PreparaFrameResult();

            // Codes are the stored values and the text is for display; CodigoNome leaves Descricao
            // null, so these items serialize without a "descricao" key.
            result.TiposVeiculos = new List<SelectListItem>
            {
                SelectListItem.CodigoNome("C", "Comercial"),
                SelectListItem.CodigoNome("P", "Passeio"),
                SelectListItem.CodigoNome("T", "Táxi"),
            };

            // Uses CodigoDescricao, so these items serialize with "descricao" instead of "nome";
            // codes mix letters and digits, e.g. "1" stands for Ouro.
            result.TipoCliente = new List<SelectListItem>
            {
                SelectListItem.CodigoDescricao("E", "Especial"),
                SelectListItem.CodigoDescricao("N", "Normal"),
                SelectListItem.CodigoDescricao("P", "Prospecção"),
                SelectListItem.CodigoDescricao("L", "Lista Negra"),
                SelectListItem.CodigoDescricao("1", "Ouro"),
                SelectListItem.CodigoDescricao("2", "Prata"),
                SelectListItem.CodigoDescricao("3", "Bronze"),
            };

            result.Correspondencia = new List<SelectListItem>
            {
                SelectListItem.CodigoNome("1", "Endereço 1"),
                SelectListItem.CodigoNome("2", "Endereço 2"),
            };

            // Codes are strings, so the leading zero in "01" to "03" is kept.
            result.Tratamento = new List<SelectListItem>
            {
                SelectListItem.CodigoNome("01", "SR."),
                SelectListItem.CodigoNome("02", "SRA."),
                SelectListItem.CodigoNome("03", "SRTA."),
            };

            result.EstadoCivil = new List<SelectListItem>
            {
                SelectListItem.CodigoNome("1", "Solteiro"),
                SelectListItem.CodigoNome("2", "Casado com comunhão de bens"),
                SelectListItem.CodigoNome("3", "Casado com comunhão parcial de bens"),
                SelectListItem.CodigoNome("4", "Casado com separação de bens"),
                SelectListItem.CodigoNome("5", "Viúvo"),
                SelectListItem.CodigoNome("6", "Desquitado"),
                SelectListItem.CodigoNome("7", "Divorciado"),
                SelectListItem.CodigoNome("8", "Separado"),
                SelectListItem.CodigoNome("9", "Outros"),
            };

            // Each call receives a table name as a string and returns the required fields for that
            // table, so the screen can flag fields for the client, individual and company records
            // separately.
            result.CamposFatCli = this.fatCamposObrigatoriosModulo.VerificaCamposObr("FAT_CLIENTE");
            result.CamposPesFis = this.fatCamposObrigatoriosModulo.VerificaCamposObr("FAT_PESSOA_FISICA");
            result.CamposPesJur = this.fatCamposObrigatoriosModulo.VerificaCamposObr("FAT_PESSOA_JURIDICA");
            // Fills result.ComponentesDadosCliente; it uses none of the lookups below, so this
            // call can stay before or after them.
            AbreConfiguracoes(result, empresa, revenda, usuario);

            // The segment number is turned into a label inside the query; a segment outside 1–14,
            // or null, matches no WHEN and yields a null DesSeguimento. The aliases match the
            // property names of FcdsDadosClientesCategoriaResult.
            string SQLCmd = @" SELECT CATEGORIA Categoria,
                                      DES_CATEGORIA_CLIENTE DesCategoriaCliente,  
                                      CASE
                                        when segmento = 1 then 'Oficina Mecânica CNPJ'
                                        when segmento = 2 then 'Oficina Mecânica CPF'
                                        when segmento = 3 then 'Lojas de peças'
                                        when segmento = 4 then 'Seguradora'
                                        when segmento = 5 then 'Governo'
                                        when segmento = 6 then 'Funcionário'
                                        when segmento = 7 then 'Frotista'
                                        when segmento = 8 then 'PF/ venda normal'
                                        when segmento = 9 then 'Rede Teltara'
                                        when segmento = 10 then 'Oficina Especializada - Auto Center'
                                        when segmento = 11 then 'Oficina Especializada - Funilaria e Pintura'
                                        when segmento = 12 then 'Oficina Especializada - Retifica'
                                        when segmento = 13 then 'Oficina Especializada – Elétrica'
                                        when segmento = 14 then 'Outros'
                                      END DesSeguimento
                                 FROM FAT_CATEGORIA_CLIENTE  
                                ORDER BY DES_CATEGORIA_CLIENTE ";

            result.DadosClientesCategoria = Conexao.GetInstance().ObterLista<FcdsDadosClientesCategoriaResult>(SQLCmd);

            SQLCmd = @"SELECT REGIAO REGIAO, DES_REGIAO DESREGIAO FROM FAT_REGIAO ORDER BY DES_REGIAO";
            result.DadosClientesRegiao = Conexao.GetInstance().ObterLista<FcdsDadosClientesRegiaoResult>(SQLCmd);
            result.TiposVias = new GerTipoviaModulo().ObterTiposVias();
            result.DadosClienteFrota = Conexao.GetInstance().ObterLista<TamanhoFrotaListItem>(
                @" SELECT TAMANHO_FROTA TamanhoFrota, DESCRICAO Descricao FROM OFI_TAMANHO_FROTA ORDER BY DESCRICAO ");

            // Stored as a single char on the result.
            result.StatusVendedor = new StatusVendedor().BuscaStatusVendedor(empresa, revenda, usuario);

            return result;
        }

        /// <summary>
        /// Every flag is derived fresh on each call: permission checks give booleans per component,
        /// and scalar parameters compared with "S" switch the SMS button, the credit tab and the
        /// contact caption.
        /// </summary>
        private void AbreConfiguracoes(PreparaFrameResult result, int empresa, int revenda, int usuario)
        {
            // The constructor allocates every sub-object, so the assignments below never reach a
            // null component.
            var config = new ComponentesDadosClienteResult();
            // Permission 314 switches the three address groups together; a user without it gets
            // all three disabled.
            if (funcoes.PermissaoFuncao(usuario, 314))
            {
                config.GrupoEndereco1.Enabled = true;
                config.GrupoEndereco2.Enabled = true;
                config.GrupoEnd.Enabled = true;
            }
            else
            {
                config.GrupoEndereco1.Enabled = false;
                config.GrupoEndereco2.Enabled = false;
                config.GrupoEnd.Enabled = false;
            }

            // For each of the next four checks, holding the permission unlocks the field and
            // lacking it makes the field read-only.
            if (funcoes.PermissaoFuncao(usuario, 149))
            {
                config.TipoCliente.ReadOnly = false;
            }
            else
            {
                config.TipoCliente.ReadOnly = true;
            }
            if (funcoes.PermissaoFuncao(usuario, 485))
            {
                config.Placa.ReadOnly = false;
            }
            else
            {
                config.Placa.ReadOnly = true;
            }
            if (funcoes.PermissaoFuncao(usuario, 351))
            {
                config.Categoria.ReadOnly = false;
            }
            else
            {
                config.Categoria.ReadOnly = true;
            }

            if (funcoes.PermissaoFuncao(usuario, 690))
            {
                config.SegmentoPadrao.ReadOnly = false;
            }
            else
            {
                config.SegmentoPadrao.ReadOnly = true;
            }

            // The SMS button is enabled only for the exact value "S"; any other value leaves it
            // disabled.
            string SQLCmd = @" SELECT ENVIAR_MENSAGEM_SMS from CAC_PARAMETRO "
                            + $" WHERE EMPRESA = {empresa}"
                            + $"   and REVENDA = {revenda}";
            string EnviarMensagemSMS = Conexao.GetInstance().GetScalar<string>(SQLCmd);

            config.BtnSMS.Enabled = EnviarMensagemSMS == "S";
            SQLCmd = @" SELECT USA_INTEGRACAO_FINAN_ITAU FROM GER_REVENDA  "
                     + $" WHERE EMPRESA = {empresa}"
                     + $"   and REVENDA = {revenda}";
            string USA_INTEGRACAO_FINAN_ITAU = Conexao.GetInstance().GetScalar<string>(SQLCmd);
            // The credit analysis tab is shown only when the branch flag equals "S".
            config.TstAnaliseCredito.TabVisible = USA_INTEGRACAO_FINAN_ITAU == "S";
            // Always hidden on this path.
            config.LblClienteNaoAlteravel.Visible = false;

            // One menu permission governs all ten vehicle fields below: granted gives ReadOnly
            // false on each of them, denied makes every one read-only.
            var btnConfiguracaoPesquisaNormal = funcoes.PermissaoMenu(70430, empresa, revenda, usuario);

            config.CkbAceitaContato.Enabled = funcoes.PermissaoFuncao(usuario, 647);
            config.DbModelo1.ReadOnly = !btnConfiguracaoPesquisaNormal;
            config.DbModelo2.ReadOnly = !btnConfiguracaoPesquisaNormal;
            config.DbCor.ReadOnly = !btnConfiguracaoPesquisaNormal;
            config.DbAnoFabricacao.ReadOnly = !btnConfiguracaoPesquisaNormal;
            config.DbAnoModelo.ReadOnly = !btnConfiguracaoPesquisaNormal;
            config.DbCombustivel.ReadOnly = !btnConfiguracaoPesquisaNormal;
            config.DbDataVenda.ReadOnly = !btnConfiguracaoPesquisaNormal;
            config.DbDataEntrega.ReadOnly = !btnConfiguracaoPesquisaNormal;
            config.DbTipoVeiculo.ReadOnly = !btnConfiguracaoPesquisaNormal;
            config.DbData1Venda.ReadOnly = !btnConfiguracaoPesquisaNormal;

            // Menu permission 60210 shows or hides both the N5 item and the history item together.
            var ccfo = funcoes.PermissaoMenu(60210, empresa, revenda, usuario);
            config.N5.Visible = ccfo;
            config.ConsultarHistorico1.Visible = ccfo;

            // The default caption is set first, so the brand check below can only replace it,
            // never leave it empty.
            config.CkbAceitaContato.Caption = "Aceita Contato";

            string aplicacaoMarca = ObterAplicacaoMarca(empresa, revenda);
            // Only these three brand codes check the LANRERIA_PARAMETRO table; every other brand keeps
            // the default caption.
            if (aplicacaoMarca == "RALRETOR" || aplicacaoMarca == "CHRY" || aplicacaoMarca == "JEEP")
            {
                // The caption changes only when this flag equals "S"; any other value keeps
                // "Aceita Contato".
                SQLCmd = @" SELECT UTILIZA_INTEGRACAO_CRM FROM LANRERIA_PARAMETRO "
                         + $" WHERE EMPRESA = {empresa} AND "
                         + $"       REVENDA = {revenda} ";
                if (Conexao.GetInstance().GetScalar<string>(SQLCmd) == "S")
                {
                    config.CkbAceitaContato.Caption = "Aceita Contato Telefone";
                }
            }

            // Assigned last, so the caller receives the configuration only after every flag is
            // set.
            result.ComponentesDadosCliente = config;
        }

        /// <summary>
        /// Returns the MARCA column of the branch row for this company and branch, compared as a
        /// code string by AbreConfiguracoes.
        /// </summary>
        private string ObterAplicacaoMarca(int empresa, int revenda)
        {
            return Conexao.GetInstance().GetScalar<string>(
                @$"SELECT MARCA FROM GER_REVENDA WHERE EMPRESA = {empresa} AND REVENDA = {revenda}");
        }

        /// <summary>
        /// Static and stateless; it creates its own module instances and narrows cliente to int for
        /// their lookups.
        /// </summary>
        public static ControleServicoOapDadosCliente ObterDadosControleServicoOap(long cliente, ControleServicoOapDadosBasicos request)
        {
            var jurModulo = new MelveLin.Faturamento.Modulo.FatPessoaJuridicaModulo();
            var contatoModulo = new MelveLin.Faturamento.Modulo.FatClienteContatoModulo();
            var fisModulo = new MelveLin.Faturamento.Modulo.FatPessoaFisicaModulo();

            var clienteControleOap = new ControleServicoOapDadosCliente();

            // Only 'J' takes the company branch; any other value of Fisjur is treated as an
            // individual.
            if (request.Fisjur == 'J')
            {
                var jur = jurModulo.ObterPessoaJuridicaSimplificado((int)cliente);
                contatoModulo.ObterRegistroFatClienteContato(new FatClienteContatoBaseModel { Cliente = (int)cliente, NroContato = 1 });

                // Phones are rendered as "(DDD) number"; for companies the request's phone becomes
                // the commercial phone, and the residential and cellular phones stay unset.
                clienteControleOap.TelefoneComercial = $"({request.DddTelefone}) {request.Telefone.ToString().FormataTelefone(false)}";
                clienteControleOap.DesCNPJCPF = "CNPJ: ";
                clienteControleOap.DesIERG = "I.E.: ";
                clienteControleOap.CNPJCPF = MelveLin.Utils.CNPComponentes.CNPUtils.FormataCNPJ(jur.CGC);
                clienteControleOap.IERG = jur.InscricaoEstadual;
                clienteControleOap.IM = jur.InscricaoMunicipal;
            }
            else
            {
                // For individuals the commercial phone comes from the stored record, while the
                // residential and cellular phones come from the request.
                var fis = fisModulo.ObterDocumentoTelefone(new FatPessoaFisicaBaseModel { Cliente = (int)cliente });

                clienteControleOap.TelefoneComercial = $"({fis.DddComercial}) {fis.TelefoneComercial.ToString().FormataTelefone(false)}";
                clienteControleOap.TelefoneResidencial = $"({request.DddTelefone}) {request.Telefone.ToString().FormataTelefone(false)}";
                clienteControleOap.TelefoneCelular = $"({request.DddCelular}) {request.Celular.ToString().FormataTelefone(false)}";
                clienteControleOap.DesCNPJCPF = "CPF: ";
                clienteControleOap.DesIERG = "RG: ";
                clienteControleOap.CNPJCPF = MelveLin.Utils.CNPComponentes.CNPUtils.FormataCPF(fis.Cpf.ToString());
                clienteControleOap.IERG = fis.Identidade;
                // Set to an empty string instead of being left null for individuals.
                clienteControleOap.IM = "";
            }

            return clienteControleOap;
        }
    }
}
