/*
 * Lists and loads vehicle sales from FAT_MOVIMENTO_CAPA for the IVV registration, builds the
 * registration as a PDF and e-mails it, then records the sending result on the sale header.
 * ObterLista and Obter run SQL that joins the header, vehicle, OFI_FICHA_SEGUIMENTO and customer
 * tables; Obter can also pull the two signature files through the injected
 * IMobileRegistroGarantiaModulo. GerarPDF hands itself to RelatorioRegistroIVVModulo to build the
 * file, reads the file back and calls EnviaEmail; EnviarPDF sends a PDF the caller already holds.
 * Both paths then pass EnviaEmail's result to AtualizaDRAROROIvvEnviado, and
 * DRAROROParametroModulo supplies the recipient and the DN.
 */
using MelveLin.DTO;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Requests.Fabrica.DRARORO;
using MelveLin.DTO.Responses.Fabrica.DRARORO;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;

namespace MelveLin.Fabrica.DRARORO.Modulos
{
    public class FabricaDRARORORegistroIVVModulo : Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Default recipient, used when the dealer's parameters don't mark the homologation
        /// environment.
        /// </summary>
        private const string EMAIL_DRARORO_IVV = "recebimentoivv@montadora.example";
        /// <summary>
        /// This field and the next two are helper modules created in the constructor on this
        /// instance's DbContext.
        /// </summary>
        private FatMovimentoCapaModulo fatMovimentoCapaModulo;
        private FatMovimentoVeiculoModulo fatMovimentoVeiculoModulo;
        private DRAROROParametroModulo draroroParametroModulo;
        /// <summary>
        /// Supplied by the caller; Obter uses it to fetch signature files, and GerarPDF hands it to
        /// RelatorioRegistroIVVModulo.
        /// </summary>
        private IMobileRegistroGarantiaModulo mobileRegistroGarantiaModulo;

        public FabricaDRARORORegistroIVVModulo(IMobileRegistroGarantiaModulo modulo) : this(modulo, null)
        {
        }

        /// <summary>
        /// The helpers are built after base(dbContext) has run, so they get the DbContext the base
        /// class holds, including when the one-argument constructor passed null.
        /// </summary>
        public FabricaDRARORORegistroIVVModulo(IMobileRegistroGarantiaModulo modulo, IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.fatMovimentoCapaModulo = new FatMovimentoCapaModulo(this.DbContext);
            this.fatMovimentoVeiculoModulo = new FatMovimentoVeiculoModulo(this.DbContext);
            this.draroroParametroModulo = new DRAROROParametroModulo(this.DbContext);
            this.mobileRegistroGarantiaModulo = modulo;
        }

        public List<FabricaDRARORORegistroIVVModel> ObterLista(FabricaDRARORORegistroIVVFiltroListaModel filtro)
        {
            // Fixed conditions on FMC.STATUS, VV.NOVO_USADO and the FAT_TIPO_TRANSACAO flags
            // always apply, and the inner joins drop any sale that lacks a vehicle, OFS, customer
            // or transaction type row. The optional filters below are appended with AND.
            string SQL = @"    Select  FMC.EMPRESA Empresa,
                                        FMC.REVENDA Revenda,
                                        FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                        FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                        FMC.TIPO_TRANSACAO TipoTransacao,
                                        FMC.CONTADOR Contador,
                                        FMC.CONTATO Contato,
                                        FMC.DTA_DOCUMENTO DataVenda,
                                        FMC.CLIENTE Cliente,
                                        FC.NOME NomeCliente,
                                        OFS.PLACA Placa,
                                        OFS.CHASSI Chassi,
                                        FMC.DRARORO_IVV_ENVIADO
                                 From FAT_MOVIMENTO_CAPA FMC
                                     inner join FAT_MOVIMENTO_VEICULO FMV on 
                                        (FMC.EMPRESA = FMV.EMPRESA and
                                            FMC.REVENDA = FMV.REVENDA and
                                            FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL and
                                            FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL and
                                            FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO and
                                            FMC.CONTADOR = FMV.CONTADOR)
                                     inner join VEI_VEICULO VV on 
                                        (FMV.EMPRESA = VV.EMPRESA and 
                                            FMV.VEICULO = VV.VEICULO)
                                     inner join OFI_FICHA_SEGUIMENTO OFS on (VV.CHASSI = OFS.CHASSI)
                                     inner join FAT_CLIENTE FC on (FMC.CLIENTE = FC.CLIENTE)
                                     inner join FAT_TIPO_TRANSACAO FTT on (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                                     where FMC.EMPRESA = :Empresa
                                       and FMC.REVENDA = :Revenda
                                       and FMC.STATUS = 'F'
                                       and VV.NOVO_USADO = 'N'
                                       and FTT.UTILIZA_VEICULOS = 'S' 
                                       and FTT.UTILIZA_VEICULOS_NOVOS = 'S' 
                                       and FTT.TIPO = 'S' 
                                       and FTT.SUBTIPO_TRANSACAO = 'N'";

            // Each optional filter is added only when its value is set (a non-empty string, a
            // positive number or a non-null date). The placeholders bind by name to properties of
            // filtro itself, which is passed whole as the parameter object at the end.
            if (!string.IsNullOrEmpty(filtro.TipoTransacao))
            {
                SQL += " and FMC.TIPO_TRANSACAO = :TipoTransacao";
            }

            if (filtro.Contato > 0)
            {
                SQL += " and FMC.CONTATO = :Contato";
            }

            if (filtro.DataVenda != null)
            {
                SQL += " and FMC.DTA_DOCUMENTO = :DataVenda";
            }

            if (filtro.NumeroNotaFiscal > 0)
            {
                SQL += " and FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal";
            }

            if (filtro.Cliente > 0)
            {
                SQL += " and FMC.CLIENTE = :Cliente";
            }

            if (!string.IsNullOrEmpty(filtro.NomeCliente))
            {
                SQL += " and FC.NOME like :NomeCliente";
                // Upper-cases the name and wraps it for a contains match, so "silva" becomes
                // "%SILVA%"; the new value is written back to the caller's filtro object.
                filtro.NomeCliente = "%" + filtro.NomeCliente.ToUpper() + "%";
            }

            if (!string.IsNullOrEmpty(filtro.Placa))
            {
                // The plate matches either the current or the previous plate on the tracking
                // sheet.
                SQL += " and (OFS.PLACA = :Placa OR OFS.PLACA_ANTERIOR = :Placa)";
            }

            if (!string.IsNullOrEmpty(filtro.Chassi))
            {
                SQL += " and OFS.CHASSI = :Chassi";
            }

            return this.DbContext.ObterLista<FabricaDRARORORegistroIVVModel>(SQL, filtro);
        }

        public FabricaDRARORORegistroIVVDadosModel Obter(FatMovimentoCapaBaseModel filtro, bool pCarregarAssinaturas = false)
        {
            // Keyed by the full sale key (company, dealer, number, series, transaction type,
            // counter). CpfCnpj prefers the person's CPF, cast to a varchar(11) whose type name
            // CNPUtils.GetTipoVarchar picks by IsOracle, and falls back to the company CGC; the
            // left joins keep customers that have neither record. Email prefers the home address
            // over the work one.
            string SQL = @"    Select  FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                        FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                        FMC.DTA_DOCUMENTO DataVenda,
                                        FMC.TIPO_TRANSACAO TipoTransacao,
                                        OFS.CHASSI Chassi,
                                        OFS.PLACA Placa,
                                        OFS.MOTOR NumeroMotor,
                                        VM.DES_MODELO DescricaoModelo,                                        
                                        FC.NOME NomeCliente,
                                        Coalesce(Cast(FPF.CPF as " + CNPUtils.GetTipoVarchar(this.DbContext.IsOracle()) + @" (11)), FPJ.CGC) CpfCnpj,
                                        Coalesce(FPF.DTA_NASCIMENTO, FPJ.DTA_FUNDACAO) DATA,
                                        CASE WHEN FPJ.CGC IS NULL THEN FPF.DTA_NASCIMENTO ELSE FPJ.DTA_FUNDACAO END DATA,
                                        GTV.DES_TIPOVIA,
                                        FC.LOGRADOURO_ENTREGA,
                                        FC.BAIRRO_ENTREGA,
                                        FC.CEP_ENTREGA CEP,
                                        FC.MUNICIPIO_ENTREGA Cidade,
                                        FC.UF_ENTREGA UF,
                                        FC.DDD_TELEFONE DddTelefone,
                                        FC.TELEFONE Telefone,
                                        FC.DDD_CELULAR DddCelular,
                                        FC.CELULAR Celular,
                                        COALESCE(FC.E_MAIL_CASA, FC.E_MAIL_TRABALHO) Email,
                                        FMC.DRARORO_IVV_ID_FOTO_ASS_CLIENTE IdAssinaturaCliente,
                                        FMC.DRARORO_IVV_ID_FOTO_ASS_REVENDA IdAssinaturaRevenda
                                From FAT_MOVIMENTO_CAPA FMC
                                    inner join FAT_MOVIMENTO_VEICULO FMV on 
                                        (FMC.EMPRESA = FMV.EMPRESA and
                                            FMC.REVENDA = FMV.REVENDA and
                                            FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL and
                                            FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL and
                                            FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO and
                                            FMC.CONTADOR = FMV.CONTADOR)
                                    inner join VEI_VEICULO VV on 
                                        (FMV.EMPRESA = VV.EMPRESA and 
                                            FMV.VEICULO = VV.VEICULO)
                                    inner join OFI_FICHA_SEGUIMENTO OFS on (VV.CHASSI = OFS.CHASSI)
                                    inner join FAT_CLIENTE FC on (FMC.CLIENTE = FC.CLIENTE)
                                    inner join VEI_MODELO VM on 
                                        (OFS.EMPRESA = VM.EMPRESA
                                            and OFS.MODELO = VM.MODELO)
                                    left join FAT_PESSOA_FISICA FPF on(FC.CLIENTE = FPF.CLIENTE)
                                    left join FAT_PESSOA_JURIDICA FPJ on(FC.CLIENTE = FPJ.CLIENTE)
                                    left join GER_TIPOVIA GTV on(FC.TIPOVIA_ENTREGA = GTV.TIPOVIA)
                                Where FMC.EMPRESA = :Empresa
                                    and FMC.REVENDA = :Revenda
                                    and FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                    and FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                    and FMC.TIPO_TRANSACAO = :TipoTransacao
                                    and FMC.CONTADOR = :Contador";

            // Null when no row matches, which also happens when any inner-joined row (vehicle,
            // tracking sheet, customer, model) is missing.
            FabricaDRARORORegistroIVVDadosModel reg = this.DbContext.Obter<FabricaDRARORORegistroIVVDadosModel>(SQL, filtro);

            // Signature files are fetched only on request and only for a row that was found, using
            // the two ids read from FMC.
            if (reg != null && pCarregarAssinaturas)
            {
                var assinaturas = mobileRegistroGarantiaModulo.ObterAssinaturas(new DTO.Models.Geral.AssinaturaDRAROROIvvModel { IdAssinaturaCliente = reg.IdAssinaturaCliente, IdAssinaturaRevenda = reg.IdAssinaturaRevenda });

                reg.AssinaturaCliente= assinaturas.ArquivoAssinaturaCliente;
                reg.AssinaturaRevenda = assinaturas.ArquivoAssinaturaRevenda;
            }

            return reg;
        }

        public byte[] GerarPDF(FatMovimentoCapaBaseModel parametros, out string nomeArquivo, out string caminhoArquivo)
        {
            try
            {
                // Passes this module, the signature module and the sale key to the report builder;
                // GeraRelatorio returns the path of the written file, which is read back below.
                RelatorioRegistroIVVModulo RelatorioModulo = new RelatorioRegistroIVVModulo(this, mobileRegistroGarantiaModulo, parametros);
                caminhoArquivo = RelatorioModulo.GeraRelatorio();
                // Strips the folder and then the extension: "C:\rel\9BW123.pdf" gives "9BW123.pdf"
                // and then "9BW123". A name with no dot makes Substring throw, and the generic
                // catch below handles it.
                nomeArquivo = caminhoArquivo.Substring(caminhoArquivo.LastIndexOf('\\') + 1);
                nomeArquivo = nomeArquivo.Substring(0, nomeArquivo.LastIndexOf('.'));

                // The file is read before the e-mail step so that the same bytes are attached and
                // returned.
                byte[] arquivo = System.IO.File.ReadAllBytes(caminhoArquivo);
                // Uses the default pObrigaExistirAssinatura, so both stored signatures are
                // required; the true or false result is saved by AtualizaDRAROROIvvEnviado. An
                // exception from EnviaEmail, such as ObterDn's BeltaroException, skips that
                // update.
                bool retornoEnvioEmail = this.EnviaEmail(parametros, caminhoArquivo, arquivo);
                this.fatMovimentoCapaModulo.AtualizaDRAROROIvvEnviado(parametros, retornoEnvioEmail);

                return arquivo;
            }
            catch (BeltaroException ex)
            {
                // Business errors pass through without wrapping, so their message reaches the
                // caller unchanged.
                throw ex;
            }
            catch (Exception ex)
            {
                // A file-in-use error is recognised only by its English message text and becomes a
                // request to close the open PDF; every other error is wrapped with its message
                // appended.
                if (ex.Message.Contains("The process cannot access the file") && ex.Message.Contains("because it is being used by another process."))
                {
                    throw new Exception(" O PDF já está aberto em outro programa. Feche-o antes de tentar gerar novamente.", ex);
                }
                else
                {
                    throw new Exception("Ocorreu um erro na geração do PDF: " + ex.Message, ex);
                }
            }
        }

        public bool EnviarPDF(FabricaDRAROROIvvPDFAssinadoModel parametros)
        {
            // Sends the caller's bytes without requiring stored signatures and without a file
            // path, so the attachment is named after the chassis; the result is saved on the sale
            // and returned.
            bool emailEnviado = EnviaEmail(parametros, null, parametros.Arquivo, false);

            fatMovimentoCapaModulo.AtualizaDRAROROIvvEnviado(parametros, emailEnviado);

            return emailEnviado;
        }

        /// <summary>
        /// Sends only when signatures aren't required or when both signature ids stored on the sale
        /// are positive; otherwise it returns false and sends nothing.
        /// </summary>
        private bool EnviaEmail(FatMovimentoCapaBaseModel parametros, String pCaminhoArquivo, byte[] pArquivo, bool pObrigaExistirAssinatura = true)
        {
            // The ids are read even when pObrigaExistirAssinatura is false, in which case they are
            // ignored.
            var assinaturas = this.fatMovimentoCapaModulo.ObterAssinaturaDRAROROIvv(parametros);

            if (!pObrigaExistirAssinatura || (assinaturas.IdAssinaturaCliente > 0 && assinaturas.IdAssinaturaRevenda > 0))
            {
                bool ambienteHomologacao = this.draroroParametroModulo.AmbienteIvvHomologacao(parametros.Empresa, parametros.Revenda);
                // ObterDn throws BeltaroException for a dealer with no brand or a brand outside
                // the two handled ones, so nothing is sent for such dealers.
                string dn = this.draroroParametroModulo.ObterDn(parametros.Empresa, parametros.Revenda);

                // The chassis is looked up by the sale key; it goes into the message text and
                // names the attachment when no path is given.
                string chassi = this.fatMovimentoVeiculoModulo.ObterChassi(new DTO.Models.Faturamento.FatMovimentoVeiculoBaseModel
                {
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    NumeroNotaFiscal = parametros.NumeroNotaFiscal,
                    SerieNotaFiscal = parametros.SerieNotaFiscal,
                    TipoTransacao = parametros.TipoTransacao,
                    Contador = parametros.Contador
                });

                GerRevendaModulo RevendaModulo = new GerRevendaModulo();

                // The recipient is the dealer's homologation address when AmbienteIvvHomologacao
                // is true, and EMAIL_DRARORO_IVV otherwise. The text reads, for example, "Chassi:
                // 9BW123 - DN: 456". The attachment name is the report path or, when that is null,
                // the chassis plus ".pdf".
                var enviaEmail = RevendaModulo.EnviaEmail(parametros.Empresa,
                                            parametros.Revenda,
                                            ambienteHomologacao ? this.draroroParametroModulo.ObterEmailIvvHomologacao(parametros.Empresa, parametros.Revenda) : EMAIL_DRARORO_IVV,
                                            "Chassi: " + chassi + " - DN: " + dn,
                                            null,
                                            pCaminhoArquivo ?? chassi + ".pdf",
                                            false,
                                            pArquivo,
                                            new MimeKit.ContentType("pdf", "pdf"));

                // Success is judged only by whether the returned text contains "Email enviado
                // para"; any other text, including an error message, gives false.
                return enviaEmail.Contains("Email enviado para");
            }

            return false;
        }

        /// <summary>
        /// Picks the embedded logo by the dealer's brand, using the same patterns as
        /// DRAROROParametroModulo; a brand that matches neither gives null.
        /// </summary>
        public byte[] ObterLogotipoMarca(int pEmpresa, int pRevenda)
        {
            GerRevendaModulo modulo = new GerRevendaModulo();
            var marca = modulo.ObterMarca(pEmpresa, pRevenda, null);

            if (CNPMarcas.VerificaMarca(marca, "SUZU|SZK"))
                return Images.imgSuzuLogo.Get;
            else if (CNPMarcas.VerificaMarca(marca, "MIT|MITS"))
                return Images.imgMitsLogo.Get;

            return null;
        }

        /// <summary>
        /// Returns the instance built in the constructor, so callers reuse it and its DbContext
        /// instead of creating another.
        /// </summary>
        public DRAROROParametroModulo GetDRAROROParametroModulo()
        {
            return draroroParametroModulo;
        }
    }
}
