/*
 * Manages per-client LGPD blocking records in FAT_CLIENTE_LGPD, keyed by empresa, revenda and
 * cliente. The read methods decide whether a client marked for the right to be forgotten ('S') may
 * be served for a given attendance type. Create and update write the row and then add a log entry
 * through a separate log module. Queries run through the DbContext given to the base class, and
 * most of them accept an optional transaction owned by the caller. The remaining methods prepare
 * the client's LGPD folder and fill an RTF template with dealer and client data to emit the
 * blocking document.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Dapper;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using Microsoft.IdentityModel.Tokens;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Geral;
using System.IO;
using MelveLin.ExceptionManager;
using System.Data;
using MelveLin.Utils.Enums;

namespace MelveLin.Faturamento.Modulo;

public class FatClienteLGPDModulo : BaseModulo
{
    public FatClienteLGPDModulo() : this(null)
    {
    }

    public FatClienteLGPDModulo(IMelveLinDbContext dbContext) : base(dbContext)
    {
    }

    public FatClienteLGPDModel ObterRegistroFatClienteLGPD(int empresa, int revenda, int cliente, IDbTransaction transaction = null)
    {
        // Only rows whose forgetting flag is 'S' are returned, and a null flag counts as 'N'. A
        // client with no such row gets null, which VerificarClienteLGPD treats as not blocked.
        var query = @"SELECT LIBERA_ATENDBALCAO LiberaAtendBalcao, 
                                LIBERA_ATENDOFICINA LiberaAtendOficina, 
                                LIBERA_ATENDVEICULOS LiberaAtendVeiculos 
                         FROM   FAT_CLIENTE_LGPD 
                                WHERE EMPRESA = :empresa  
                                  AND REVENDA = :revenda 
                                  AND CLIENTE = :cliente 
                                  AND COALESCE(DIREITO_ESQUECIMENTO,'N') = 'S'";

        return DbContext.Obter<FatClienteLGPDModel>(query, new
        {
            empresa = empresa,
            revenda = revenda,
            cliente = cliente

        }, transaction);
    }

    /// <summary>
    /// A null record means the client is not blocked, so the method returns true. Otherwise the
    /// client starts out blocked. It is released only when the attendance type maps to one of the
    /// three handled cases and the matching release flag, as text, equals the description of
    /// EnumSimNao.Sim. Any other attendance type stays blocked. formaAtendimento is only
    /// dereferenced when a record exists.
    /// </summary>
    public bool VerificarClienteLGPD(FatClienteLGPDModel fatClienteLGPD, string formaAtendimento)
    {
        bool clienteDisponivelLGPD = true;

        if (fatClienteLGPD != null)
        {
            clienteDisponivelLGPD = false;

            switch (formaAtendimento.ToUpper().ToEnum<TipoAtendimentoCliente>())
            {
                case TipoAtendimentoCliente.RecepcaoPecas:
                    clienteDisponivelLGPD = fatClienteLGPD.LiberaAtendBalcao.HasValue && fatClienteLGPD.LiberaAtendBalcao.ToString() == EnumSimNao.Sim.ObterDescricao();
                    break;
                case TipoAtendimentoCliente.RecepcaoOfi:
                    clienteDisponivelLGPD = fatClienteLGPD.LiberaAtendOficina.HasValue && fatClienteLGPD.LiberaAtendOficina.ToString() == EnumSimNao.Sim.ObterDescricao();
                    break;
                case TipoAtendimentoCliente.AtendimentoCliente:
                    clienteDisponivelLGPD = fatClienteLGPD.LiberaAtendVeiculos.HasValue && fatClienteLGPD.LiberaAtendVeiculos.ToString() == EnumSimNao.Sim.ObterDescricao();
                    break;
                default:
                    break;
            }
        }

        return clienteDisponivelLGPD;
    }

    //IND[BCA~CDU.FAT.013] Verificar cliente bloqueado LGPD através da forma de atendimento e empresa revenda
    public bool VerificaClienteLGPD(int empresa, int revenda, int cliente, string formaAtendimento, bool exception = true)
    {
        // Reads the record outside any transaction and then applies the attendance rule. When
        // exception is true, a blocked client raises BeltaroException instead of returning false.
        var fatClienteLGPD = ObterRegistroFatClienteLGPD(empresa, revenda, cliente);
        if (!VerificarClienteLGPD(fatClienteLGPD, formaAtendimento))
        {
            if (exception)
                throw new BeltaroException($"Cliente bloqueado conforme Função 832 (LGPD) em Faturamento - Manutenção Clientes - Cadastro de Clientes, aba [Dados Adicionais], botão [LGPD].");
            return false;

        }
        return true;
    }



    //IND[FAT.098] [FAT.038] [FAT.Trala] [FAT.GestaoFinanceira] [FAT.CPLCP] [FIN/FAT.112] [FAT.BCA002]Verificar Cliente na tabela FAT_CLIENTE_LGPD
    public bool ClienteLgpd(int empresa, int revenda, long cliente)
    {
        // Only whether a row exists matters: a non-null scalar means the client has the forgetting
        // flag set for this empresa and revenda. The release flags are ignored here, so a client
        // released for every attendance type still counts as LGPD.
        string sql = @"select CLIENTE from FAT_CLIENTE_LGPD 
                 where EMPRESA = :empresa
                   and REVENDA = :revenda
                   and CLIENTE = :cliente
                   and coalesce(DIREITO_ESQUECIMENTO,'N') = 'S' ";

        return DbContext.ExecuteScalar<int?>(sql, new
        {
            empresa = empresa,
            revenda = revenda,
            cliente = cliente

        }) != null;
    }

    //IND[BCA~FAT002] Fazer consulta Lista de FAT_CLIENTE_LGPD        
    public List<FatClienteLgpdRazaoSocialModel> ObterListaFatClienteLgpd(int cliente, IDbTransaction transaction = null)
    {
        // Returns the client's rows for every empresa/revenda pair, whatever the forgetting flag,
        // joined to GER_REVENDA to get the dealer name. The inner join drops any row whose
        // empresa/revenda has no GER_REVENDA entry.
        var sql = @"SELECT 
						FCL.EMPRESA Empresa,
						FCL.REVENDA Revenda,
						FCL.CLIENTE Cliente,
						FCL.DIREITO_ESQUECIMENTO DireitoEsquecimento,
						FCL.USUARIO Usuario,
						FCL.DTA_ALTERACAO DtaAlteracao,
						FCL.LIBERA_ATENDBALCAO LiberaAtendbalcao,
						FCL.LIBERA_ATENDOFICINA LiberaAtendoficina,
						FCL.LIBERA_ATENDVEICULOS LiberaAtendveiculos,
						FCL.LIBERA_ADIANTAMENTO LiberaAdiantamento,
                        REV.RAZAO_SOCIAL RazaoSocial 
					FROM FAT_CLIENTE_LGPD FCL, GER_REVENDA REV
						 WHERE FCL.CLIENTE = :cliente
                                and FCL.EMPRESA = REV.EMPRESA 
                                and FCL.REVENDA = REV.REVENDA ";

        return DbContext.ObterLista<FatClienteLgpdRazaoSocialModel>(sql, new { cliente = cliente }, transaction);
    }
    //IND[BCA~FAT002] Fazer gravação para FAT_CLIENTE_LGPD
    public string CriaRegistroFatClienteLgpd(FatClienteLgpdModel registro, IDbTransaction transaction = null)
    {
        // The timestamp is set before the insert so the table and the log's DtaOcorrencia get the
        // same value. It is written into the caller's model, so the caller sees it too.
        registro.DtaAlteracao = DateTime.Now;

        var query = @"INSERT INTO FAT_CLIENTE_LGPD (
					EMPRESA,
					REVENDA,
					CLIENTE,
					DIREITO_ESQUECIMENTO,
					USUARIO,
					DTA_ALTERACAO,
					LIBERA_ATENDBALCAO,
					LIBERA_ATENDOFICINA,
					LIBERA_ATENDVEICULOS,
					LIBERA_ADIANTAMENTO)
					VALUES (
					:Empresa,
					:Revenda,
					:Cliente,
					:DireitoEsquecimento,
					:Usuario,
					:DtaAlteracao,
					:LiberaAtendbalcao,
					:LiberaAtendoficina,
					:LiberaAtendveiculos,
					:LiberaAdiantamento)";

        // The named :Empresa-style parameters are filled from the model's properties of the same
        // names.
        int rowsAffected = DbContext.Execute(query, registro, transaction);

        // When no row is inserted, the method throws before any log entry is written.
        if (rowsAffected <= 0)
            throw new BeltaroException("Nenhum registro foi gravado");
        //Gravar no LOG
        GravaLogLGPD(registro);
        return "Registro gravado com sucesso";
    }

    //IND[BCA~FAT002] Fazer Alteração FAT_CLIENTE_LGPD
    public string AlteraRegistroFatClienteLgpd(FatClienteLgpdModel registro, FatClienteLgpdBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
        registro.DtaAlteracao = DateTime.Now;

        // The key columns are also set from registro, so an update can move the row to another
        // empresa, revenda or cliente. The WHERE clause matches on the Original* values, which
        // FatClienteLgpdUpdateModel takes from identificadorRegistro.
        var query = @"UPDATE FAT_CLIENTE_LGPD SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CLIENTE = :Cliente,
						DIREITO_ESQUECIMENTO = :DireitoEsquecimento,
						USUARIO = :Usuario,
						DTA_ALTERACAO = :DtaAlteracao,
						LIBERA_ATENDBALCAO = :LiberaAtendbalcao,
						LIBERA_ATENDOFICINA = :LiberaAtendoficina,
						LIBERA_ATENDVEICULOS = :LiberaAtendveiculos,
						LIBERA_ADIANTAMENTO = :LiberaAdiantamento
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CLIENTE = :OriginalCliente";

        try
        {
            int rowsAffected = DbContext.Execute(query, new FatClienteLgpdUpdateModel(registro, identificadorRegistro), transaction);

            if (rowsAffected <= 0)
                throw new BeltaroException("Nenhum registro foi atualizado");
            //Gravar no LOG
            GravaLogLGPD(registro);
            return "Registro atualizado com sucesso";
        }
        catch (Exception e)
        {
            // Every failure ends up here and is rethrown with the table-in-use/FK message plus the
            // full exception text. That includes the zero-rows BeltaroException thrown just above
            // and any error from the log write.
            throw new BeltaroException(e, "Erro ao atualizar registro na tabela 'FAT_CLIENTE_LGPD'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), e.Message, new StackTrace(true));
        }
    }
    /// <summary>
    /// Copies the saved state into a log model and inserts it through a new
    /// FatClienteLgpdLogModulo. It passes a null transaction, whatever transaction the table write
    /// used.
    /// </summary>
    public void GravaLogLGPD(FatClienteLgpdModel registro)
    {
        var FatClienteLGPDLogModulo = new FatClienteLgpdLogModulo();

        var model = new FatClienteLgpdLogModel()
        {
            Empresa = registro.Empresa,
            Revenda = registro.Revenda,
            Cliente = registro.Cliente,
            Ocorrencia = 0,
            DireitoEsquecimento = registro.DireitoEsquecimento,
            Usuario = registro.Usuario,
            DtaOcorrencia = registro.DtaAlteracao,
            LiberaAtendbalcao = registro.LiberaAtendbalcao,
            LiberaAtendoficina = registro.LiberaAtendoficina,
            LiberaAtendveiculos = registro.LiberaAtendveiculos,
            LiberaAdiantamento = registro.LiberaAdiantamento,

        };

        FatClienteLGPDLogModulo.CriaRegistroFatClienteLgpdLog(model, null);
    }

    //IND[BCA~FAT002] Fazer exclusão na tabela FAT_CLIENTE_LGPD
    public string ExcluiRegistroFatClienteLgpd(
        int empresa,
        int revenda,
        int cliente,
        IDbTransaction transaction = null)
    {
        // Deleting writes no log entry. Deleting zero rows throws, and the catch below wraps that
        // exception in the same way as any database error.
        var query = @"DELETE FROM FAT_CLIENTE_LGPD WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CLIENTE = :Cliente";
        try
        {
            int rowsAffected = DbContext.Execute(query, new FatClienteLgpdModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Cliente = cliente
            }, transaction);
            // For example, one deleted row returns "1 registro(s) excluído(s) com sucesso".
            if (rowsAffected > 0)
                return $"{rowsAffected} registro(s) excluído(s) com sucesso";
            else
                throw new BeltaroException($"Nenhum registro foi excluído.");
        }
        catch (Exception e)
        {
            throw new BeltaroException(e, "Erro ao excluir registro na tabela 'FAT_CLIENTE_LGPD'." + e.ToString(), e.Message, new StackTrace(true));
        }
    }
    /// <summary>
    /// Reports only whether the user has permission for function 832, the function number named in
    /// the blocked-client message. The result carries it as Funcao832.
    /// </summary>
    public InputVisveisLgpdResult InputVisveisLgpd(int usuario)
    {

        InputVisveisLgpdResult inputVisveisLgpdResult = new InputVisveisLgpdResult();

        FuncoesGerais funcoesGerais = new FuncoesGerais();

        inputVisveisLgpdResult.Funcao832 = funcoesGerais.PermissaoFuncao(usuario, 832);

        return inputVisveisLgpdResult;
    }

    public string AbrirPastaDocVinculados(AbrirPastaDocVinculadosLgpdRequest request)
    {
        var gerRevenda = new GerRevendaModulo(request.Empresa, request.Revenda);

        // The dealer's configured file directory is the root. It must be set and must already
        // exist, or a BeltaroException is raised.
        var dirBase = gerRevenda.DirArquivos;

        if (String.IsNullOrEmpty(dirBase))
        {
            throw new BeltaroException("[Erro 2645] Diretório de geração do arquivo inválido! Verifique o cadastro de Empresas e Revendas, aba Arquivos.");
        }

        if (!Directory.Exists(dirBase))
        {
            throw new BeltaroException(String.Format("Diretório [{0}] não existe.", dirBase));
        }

        var baseDirectory = Utils.FENLEMEXComponentes.FileUtils.IncludeTrailingPathDelimiter(dirBase) + "LGPD\\";

        // The path is <dirBase>LGPD\<empresa>-<revenda>-<cliente>. For example, empresa 1, revenda
        // 2 and cliente 345 end in LGPD\1-2-345.
        var path = baseDirectory + request.Empresa.ToString() + "-" + request.Revenda.ToString() + "-" + request.Cliente.ToString();

        var fullPath = Path.GetFullPath(path);

        // The folder is created only when the normalized full path still starts with baseDirectory
        // under an ordinal, case-sensitive comparison. Creation errors are swallowed. The
        // non-normalized path is returned whether or not the folder exists.
        if (fullPath.StartsWith(baseDirectory, StringComparison.Ordinal))
        {
            if (!Directory.Exists(fullPath))
            {
                try
                {
                    Directory.CreateDirectory(fullPath);
                }
                catch
                {

                }
            }
        }

        return path;
    }

    /// <summary>
    /// Fills the template line by line and writes the result as a new .rtf file. It returns a fixed
    /// success message, not the file name.
    /// </summary>
    public string EmiteDocumento(EmiteDocumentoRequest request)
    {
        var date = DateTime.Now.Date;

        // The dealer name comes from the login empresa/revenda. The address placeholders use
        // request.Empresa and request.Revenda, so the two can describe different dealers.
        var nomeRevenda = new GerRevendaModulo(request.EmpresaLogin, request.RevendaLogin).RazaoSocial;

        // Zero counts as not informed. These checks run after the login dealer lookup above.
        if (request.Empresa == 0)
        {
            throw new BeltaroException("Informe a Empresa.");
        }

        if (request.Revenda == 0)
        {
            throw new BeltaroException("Informe a Revenda.");
        }
        
        // Document type 'D' supplies the template file (ArquivoEntrada) and the output folder. A
        // missing record and a missing output folder both produce the same message.
        var gerDocumento = new GerDocumentoModulo().GetGerDocumentoTipo(request.Empresa, 'D');
        if (gerDocumento != null)
        {
            if (!Directory.Exists(gerDocumento.DiretorioSaida))
            {
                throw new BeltaroException("Não encontrado cadastro nos Documentos para Direito de Bloqueio (LGPD).");
            }
        }
        else
        {
            throw new BeltaroException("Não encontrado cadastro nos Documentos para Direito de Bloqueio (LGPD).");
        }

        var fatCliente = new FatClienteModulo().GetFatCliente(request.Cliente);
        var dadosRevenda = new FatClienteModulo().RetornaDadosClienteRevenda(request.Empresa, request.Revenda);

        DadosIdentidadeClienteModel dadosIdentidadeCliente = null;
        // Fisjur 'J' reads identity data from the legal-entity module, and any other value reads
        // from the natural-person module. The same test later chooses how the CNPJ/CPF is
        // formatted.
        if (fatCliente.Fisjur == 'J')
        {
            dadosIdentidadeCliente = new FatPessoaJuridicaModulo().RetornaCpfIergCliente(request.Cliente);
        }
        else
        {
            dadosIdentidadeCliente = new FatPessoaFisicaModulo().RetornaCpfIergCliente(request.Cliente);
        }

        if (!System.IO.File.Exists(gerDocumento.ArquivoEntrada))
        {
            throw new BeltaroException("Arquivo nos Documentos Direito de Bloqueio (LGPD) não encontrado " + gerDocumento.ArquivoEntrada);
        }
        
        // Each template line is processed on its own, so a placeholder split across two lines is
        // not replaced.
        string[] linhas = System.IO.File.ReadAllLines(gerDocumento.ArquivoEntrada);
               
        var listaDoc = new List<string>();

        foreach (var line in linhas)
        {
            var linha = line.ToString();

            // date is today with the time dropped, and it feeds both emission-date placeholders.
            linha = SubstituiCampo(linha, "<DATA-EMISSAO>", date.ToString("dd/MM/yyyy"));
            linha = SubstituiCampo(linha, "<DATA-COMPLETA-EMISSAO>", DataCompleta(date));
            linha = SubstituiCampo(linha, "<NOME-REVENDA>", nomeRevenda);
            linha = SubstituiCampo(linha, "<ENDERECO-REVENDA>", $"{dadosRevenda.LogradouroEntrega}");
            linha = SubstituiCampo(linha, "<BAIRRO-REVENDA>", $"{dadosRevenda.BairroEntrega}");
            // The custom format pads a numeric CEP and inserts the hyphen, so 1310100 becomes
            // 01310-100.
            linha = SubstituiCampo(linha, "<CEP-REVENDA>", $"{dadosRevenda.CepEntrega:00000-000}");
            linha = SubstituiCampo(linha, "<UF-REVENDA>", $"{dadosRevenda.UfEntrega}");
            linha = SubstituiCampo(linha, "<CIDADE-REVENDA>", $"{dadosRevenda.MunicipioEntrega}");
            linha = SubstituiCampo(linha, "<CNPJ-REVENDA>", $"{dadosRevenda.Cgc}");
            linha = SubstituiCampo(linha, "<IE-REVENDA>", $"{dadosRevenda.InscricaoEstadual}");
            // Renders as (DDD)number with no space. Null parts become empty text inside the
            // interpolation.
            linha = SubstituiCampo(linha, "<TELEFONE-REVENDA>", $"({dadosRevenda.DddTelefone}){dadosRevenda.Telefone}");
            linha = SubstituiCampo(linha, "<CODIGO-CLIENTE>", fatCliente.Cliente.ToString());
            linha = SubstituiCampo(linha, "<NOME-CLIENTE>", fatCliente.Nome);

            // EnderecoMala 1 selects the delivery address, and any other value uses the billing
            // address.
            if (fatCliente.EnderecoMala == 1)
            {
                // The street type and street name are joined with no separator.
                linha = SubstituiCampo(linha, "<ENDERECO-CLIENTE>", $"{fatCliente.TipoviaEntrega}{fatCliente.LogradouroEntrega}");
                linha = SubstituiCampo(linha, "<BAIRRO-CLIENTE>", $"{fatCliente.BairroEntrega}");
                linha = SubstituiCampo(linha, "<COMPLEMENTO-CLIENTE>", $"{fatCliente.ComplementoEntrega}");
                linha = SubstituiCampo(linha, "<CEP-CLIENTE>", $"{fatCliente.CepEntrega:00000-000}");
                linha = SubstituiCampo(linha, "<CIDADE-CLIENTE>", $"{fatCliente.MunicipioEntrega}");
                linha = SubstituiCampo(linha, "<UF-CLIENTE>", $"{fatCliente.UfEntrega}");
            }
            else
            {
                linha = SubstituiCampo(linha, "<ENDERECO-CLIENTE>", $"{fatCliente.TipoviaCobranca}{fatCliente.LogradouroCobranca}");
                linha = SubstituiCampo(linha, "<BAIRRO-CLIENTE>", $"{fatCliente.BairroCobranca}");
                linha = SubstituiCampo(linha, "<COMPLEMENTO-CLIENTE>", $"{fatCliente.ComplementoCobranca}");
                linha = SubstituiCampo(linha, "<CEP-CLIENTE>", $"{fatCliente.CepCobranca:00000-000}");
                linha = SubstituiCampo(linha, "<CIDADE-CLIENTE>", $"{fatCliente.MunicipioCobranca}");
                linha = SubstituiCampo(linha, "<UF-CLIENTE>", $"{fatCliente.UfCobranca}");
            }

            
            if (fatCliente.Fisjur == 'J')
            {
                linha = SubstituiCampo(linha, "<CNPJCPF-CLIENTE>", Utils.CNPComponentes.CNPUtils.FormataCampo(dadosIdentidadeCliente.CnpjCpf, 14, AlinhamentoEnum.Direita, "0"));
            }
            else
            {
                linha = SubstituiCampo(linha, "<CNPJCPF-CLIENTE>", Utils.CNPComponentes.CNPUtils.FormataCPF(dadosIdentidadeCliente.CnpjCpf));
            }

            linha = SubstituiCampo(linha, "<IERG-CLIENTE>", $"{dadosIdentidadeCliente.Ierg}");
            // A missing birth date falls back to DateTime.FromOADate(0), the OLE Automation base
            // date, instead of leaving the field blank.
            linha = SubstituiCampo(linha, "<DTA-NASCIMENTO-CLIENTE>", $"{dadosIdentidadeCliente.DtaNascimento.GetValueOrDefault(DateTime.FromOADate(0)).ToString("dd/MM/yyyy")}");

            // Both DDD and number must be present; otherwise the placeholder is cleared.
            if (fatCliente.DDDCelular != null && fatCliente.Celular != null)
            {
                linha = SubstituiCampo(linha, "<CELULAR-CLIENTE>", $"({fatCliente.DDDCelular}){fatCliente.Celular}");
            }
            else
            {
                linha = SubstituiCampo(linha, "<CELULAR-CLIENTE>", "");
            }

            // A null e-mail simply removes the placeholder, because String.Replace treats a null
            // replacement as empty.
            linha = SubstituiCampo(linha, "<EMAIL-CASA-CLIENTE>", fatCliente.EMailCasa);
            linha = SubstituiCampo(linha, "<EMAIL-TRABALHO-CLIENTE>", fatCliente.EMailTrabalho);
            listaDoc.Add(linha);
        }

        // DiretorioSaida is joined directly to NomeArqSaida, so the output folder must end with a
        // separator. The ddMMyyyyHHmmss stamp reads the clock again instead of using date. It
        // keeps repeated emissions for the same client from overwriting each other unless they
        // happen in the same second.
        var fileSaveName = $"{gerDocumento.DiretorioSaida}{gerDocumento.NomeArqSaida}-{fatCliente.Cliente}-{DateTime.Now.ToString("ddMMyyyyHHmmss")}.rtf";
        
        string[] linhasDoc = listaDoc.ToArray();

        // WriteAllLines creates the file, or overwrites it if it exists, with the substituted
        // lines.
        System.IO.File.WriteAllLines(fileSaveName, linhasDoc);

        return $"Arquivo salvo com sucesso!";
    }

    /// <summary>
    /// Replaces every occurrence of campo, and a line without it comes back unchanged. A null
    /// substituicao removes the placeholder.
    /// </summary>
    private string SubstituiCampo(string linha, string campo, string substituicao)
    {
        if (linha.Contains(campo))
        {
            linha = linha.Replace(campo, substituicao);
        }

        return linha;
    }

    /// <summary>
    /// Builds the long Portuguese date with a zero-padded day. For example, day 5 of month 3 gives
    /// "05 de março de " followed by the four-digit year.
    /// </summary>
    public string DataCompleta(DateTime data)
    {
        string mes;
        switch (data.Month)
        {
            case 1:
                mes = "janeiro";
                break;

            case 2:
                mes = "fevereiro";
                break;

            case 3:
                mes = "março";
                break;

            case 4:
                mes = "abril";
                break;

            case 5:
                mes = "maio";
                break;

            case 6:
                mes = "junho";
                break;

            case 7:
                mes = "julho";
                break;

            case 8:
                mes = "agosto";
                break;

            case 9:
                mes = "setembro";
                break;

            case 10:
                mes = "outubro";
                break;

            case 11:
                mes = "novembro";
                break;

            case 12:
                mes = "dezembro";
                break;

            default:
                mes = "";
                break;
        }

        return $"{data.ToString("dd")} de {mes} de {data.ToString("yyyy")}";
    }

}
