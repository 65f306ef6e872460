using System;
using System.Collections.Generic;
using System.Text;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Geral.Compartilhado.Modulos;
using MelveLin.Utils.Extensions;
using System.Text.RegularExpressions;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.ExceptionManager;
using Newtonsoft.Json;
using MelveLin.Geral.Compartilhado.Modulo;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Data access for campaign prospects; every query runs through a Conexao instance or through
    /// the inherited DbContext.
    /// </summary>
    public class ToyCampanhaClienteModulo : BaseModulo
    {
        /// <summary>
        /// Static, so one lock is shared by all instances in the process; it keeps the id read and
        /// the insert that uses that id together.
        /// </summary>
        private static readonly object TravaProximoId = new object();

        /// <summary>
        /// Writes the id it picks into Obj.CampanhaClienteId before inserting, so the caller's
        /// object holds the new key afterwards.
        /// </summary>
        public void PostToyCampanhaCliente(ToyCampanhaClienteModel Obj)
        {
            try
            {
                // Without the lock, two concurrent posts could both read the same maximum and try
                // to insert the same CAMPANHA_CLIENTE_ID.
                lock (TravaProximoId)
                {
                Obj.CampanhaClienteId = (long)(ObterProximoId());
                // The named parameters match the model's property names, and ManipulasiData
                // receives Obj to supply their values.
                string Sql = @"insert into TOY_CAMPANHA_CLIENTE (CAMPANHA_CLIENTE_ID, EMPRESA,  REVENDA,  CAMPANHA,  VENDEDOR,  ORIGEM_TRAFEGO, NOME_CLIENTE, TELEFONE,  CELULAR,  EMAIL,  CPF,  TIPO_INTERESSE, DTA_CRIACAO)
                                                         values (:CampanhaClienteId, :Empresa, :Revenda, :Campanha, :Vendedor, :OrigemTrafego, :NomeCliente, :Telefone, :Celular, :Email, :Cpf, :TipoInteresse, :DtaCriacao)";

                MelveLin.Utils.Conexao.GetInstance().ManipulasiData<ToyCampanhaClienteModel>(Sql, Obj);
                }
            }
            catch (Exception e)
            {
                // Any failure, including a failure while reading the next id, is rethrown as a
                // plain Exception that carries the original message.
                throw new Exception("Falha ao gravar campanha T-DOS na TOY_CAMPANHA_CLIENTE. " + e.Message);
            }
        }

        /// <summary>
        /// Next id is the current maximum plus one, or 1 on an empty table. Callers hold the id
        /// lock from this read until their insert finishes.
        /// </summary>
        private int ObterProximoId()
        {
            string Sql = "select coalesce(max(CAMPANHA_CLIENTE_ID),0) + 1 from TOY_CAMPANHA_CLIENTE";
            return MelveLin.Utils.Conexao.GetInstance().GetScalar<int>(Sql);
        }

        /// <summary>
        /// Returns true when at least one row has this company, dealer, campaign and CPF, so a
        /// caller can detect a prospect that was already recorded.
        /// </summary>
        public bool ExisteRegistro(int Empresa, int Revenda, long Campanha, long Cpf)
        {
            string Sql = $@"select count(0) from TOY_CAMPANHA_CLIENTE where EMPRESA = {Empresa} and Revenda = {Revenda} and CAMPANHA = {Campanha} and CPF = {Cpf}";
            return MelveLin.Utils.Conexao.GetInstance().GetScalar<int>(Sql) > 0;
        }

        /// <summary>
        /// Sets FICHA on a single prospect, chosen by its id; from then on
        /// ObterUsuarioToyCampanhaCliente and QuantidadeProspeccoesPendentes no longer count that
        /// row as pending.
        /// </summary>
        public int UpdateFicha(ToyCampanhaClienteFichaUpdateModel UpdateModel)
        {
            string sql = $@"UPDATE TOY_CAMPANHA_CLIENTE SET FICHA = {UpdateModel.NumeroDaFicha}
                          WHERE CAMPANHA_CLIENTE_ID = {UpdateModel.CampanhaClienteId}";



            return MelveLin.Utils.Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Builds optional " and ..." conditions and appends them after the fixed "where TCC.FICHA
        /// is null", so only prospects without a ficha are returned.
        /// </summary>
        public List<GridToyCampanhaClienteModel> ObterUsuarioToyCampanhaCliente(FiltrosToyCampanhaClienteModel Filtros)
        {
            StringBuilder SqlSB = new StringBuilder();
            // The database name is passed to CNPUtils.DataHoraPSql so that date literals are
            // written for that database.
            string BancoDados = MelveLin.Utils.Conexao.BancoDados();
            SqlSB.Clear();
            // A company or dealer of zero or less adds no condition, so all companies or dealers
            // are included.
            if (Filtros.Empresa > 0)
            {
                SqlSB.Append($@" and TCC.EMPRESA = {Filtros.Empresa}");
            }

            if (Filtros.Revenda > 0)
            {
                SqlSB.Append($@" and TCC.REVENDA = {Filtros.Revenda}");
            }

            if (Filtros.Usuario != -1)
            {
                SqlSB.Append($@" and FV.USUARIO = {Filtros.Usuario}");
            }

            if (!String.IsNullOrEmpty(Filtros.Interesse))
            {
                // "T" in any case means all interest types; other values are upper-cased and have
                // single quotes doubled before being placed in the literal.
                if (Filtros.Interesse.ToUpper() != "T")
                {
                    SqlSB.Append(@" and TCC.TIPO_INTERESSE = '" + Filtros.Interesse.ToUpper().Replace("'", "''") + "'");
                }
            }

            // The start date is moved to 00:00:00 and the end date to 23:59:59 of its day, so both
            // days are included in full. For example, DtaIni 5th 14:30 and DtaFim 7th 08:00 become
            // 5th 00:00:00 through 7th 23:59:59.
            if (Filtros.DtaIni.HasValue && Filtros.DtaFim.HasValue)
            {
                SqlSB.Append(@" and TCC.DTA_CRIACAO between " + CNPUtils.DataHoraPSql(new DateTime(Filtros.DtaIni.Value.Year, Filtros.DtaIni.Value.Month, Filtros.DtaIni.Value.Day, 0, 0, 0, DateTimeKind.Local), BancoDados) + @" 
                                                                 and " + CNPUtils.DataHoraPSql(new DateTime(Filtros.DtaFim.Value.Year, Filtros.DtaFim.Value.Month, Filtros.DtaFim.Value.Day, 23, 59, 59, DateTimeKind.Local), BancoDados));
            }
            else if (Filtros.DtaIni.HasValue)
            {
                SqlSB.Append(@" and TCC.DTA_CRIACAO >= " + CNPUtils.DataHoraPSql(new DateTime(Filtros.DtaIni.Value.Year, Filtros.DtaIni.Value.Month, Filtros.DtaIni.Value.Day, 0, 0, 0, DateTimeKind.Local), BancoDados));
            }
            else if (Filtros.DtaFim.HasValue)
            {
                SqlSB.Append(@" and TCC.DTA_CRIACAO <= " + CNPUtils.DataHoraPSql(new DateTime(Filtros.DtaFim.Value.Year, Filtros.DtaFim.Value.Month, Filtros.DtaFim.Value.Day, 23, 59, 59, DateTimeKind.Local), BancoDados));
            }

            // The three inner joins leave out prospects that have no matching campaign, seller or
            // traffic origin. DesTipoInteresse is null for any code other than N, U or D.
            string Sql = $@"
                            select TCC.CAMPANHA_CLIENTE_ID as CampanhaClienteId,
                                   TCC.EMPRESA,
                                   TCC.REVENDA,
                                   TCC.CAMPANHA,
                                   TC.DES_CAMPANHA as DesCampanha,
                                   TCC.VENDEDOR,
                                   FV.NOME as UsuarioEncaminhadoNome,
                                   FV.USUARIO as UsuarioEncaminhado,
                                   TCC.ORIGEM_TRAFEGO as OrigemTrafego,
                                   COT.DES_ORIGEM_TRAFEGO as DesOrigemTrafego,
                                   TCC.NOME_CLIENTE as NomeCliente,
                                   TCC.TELEFONE,
                                   TCC.CELULAR,
                                   TCC.EMAIL,
                                   TCC.CPF,
                                   TCC.TIPO_INTERESSE as TipoInteresse,
                                   case when TCC.TIPO_INTERESSE = 'N' then 'Novo'
                                        when Tcc.TIPO_INTERESSE = 'U' then 'Usado'
                                        when TCC.TIPO_INTERESSE = 'D' then 'Venda Direta'
                                   end as DesTipoInteresse,
                                   TCC.DTA_CRIACAO as DtaCriacao
                              from TOY_CAMPANHA_CLIENTE TCC
                             inner join TOY_CAMPANHA TC on (TC.EMPRESA = TCC.EMPRESA and TC.REVENDA = TCC.REVENDA and TC.CAMPANHA = TCC.CAMPANHA)
                             inner join FAT_VENDEDOR FV on (FV.EMPRESA = TCC.EMPRESA and FV.REVENDA = TCC.REVENDA and FV.VENDEDOR = TCC.VENDEDOR)
                             inner join CAC_ORIGEM_TRAFEGO COT on (COT.EMPRESA = TCC.EMPRESA and COT.ORIGEM_TRAFEGO = TCC.ORIGEM_TRAFEGO)
                             where TCC.FICHA is null 
                             {SqlSB.ToString()}";

            return MelveLin.Utils.Conexao.GetInstance().ObterLista<GridToyCampanhaClienteModel>(Sql);
        }

        /// <summary>
        /// Builds the seller list for a filter dropdown. The first entry depends on the status
        /// returned by GerUsuario.BuscaStatus.
        /// </summary>
        public List<FatVendedorCampanhaModel> SelecionarVendedores(int Empresa, int Revenda, int Usuario)
        {
            List<FatVendedorCampanhaModel> VendedorCampanhaList = new List<FatVendedorCampanhaModel>();

            string UsuarioStatus = GerUsuario.BuscaStatus(Usuario);

            if (UsuarioStatus == "A" || UsuarioStatus == "G")
            {
                VendedorCampanhaList.Add(new FatVendedorCampanhaModel
                {
                    Usuario = -1,
                    Nome = "TODOS"
                });
            }
            else
            {
                // Any other status gets only its own user and name, and returns early without
                // running the query.
                VendedorCampanhaList.Add(new FatVendedorCampanhaModel
                {
                    Usuario = Usuario,
                    Nome = GerUsuario.BuscaNome(Usuario)
                });

                return VendedorCampanhaList;
            }

            // Lists distinct sellers that have at least one prospect in this company and dealer,
            // pending or not. A null ATIVO counts as active, and the list is ordered by name.
            string Sql = $@"select distinct FV.USUARIO as Usuario,
	                                        FV.NOME as Nome
                              from TOY_CAMPANHA_CLIENTE TCC
                        inner join FAT_VENDEDOR FV on (FV.EMPRESA = TCC.EMPRESA and FV.REVENDA = TCC.REVENDA and FV.VENDEDOR = TCC.VENDEDOR)
                             where TCC.EMPRESA = {Empresa}
                               and TCC.REVENDA = {Revenda} 
                               and coalesce(FV.ATIVO, 'S') = 'S'
                          order by FV.NOME";

            // This query goes through the inherited DbContext, while the other methods use
            // Conexao.GetInstance().
            VendedorCampanhaList.AddRange(base.DbContext.ObterLista<FatVendedorCampanhaModel>(Sql));

            return VendedorCampanhaList;
        }

        /// <summary>
        /// Counts prospects without a ficha in one company and dealer. Status A or G counts all
        /// sellers; any other status counts only rows whose seller maps to this user.
        /// </summary>
        public int QuantidadeProspeccoesPendentes(int Empresa, int Revenda, int Usuario)
        {
            string SqlUsuario = "";

            string UsuarioStatus = GerUsuario.BuscaStatus(Usuario);

            if (UsuarioStatus != "A" &&  UsuarioStatus != "G")
            {
                SqlUsuario = $@" and FV.USUARIO = {Usuario} ";
            }

            string Sql = $@"select count(0) as QuantidadePendente
                              from TOY_CAMPANHA_CLIENTE TCC
                             inner join FAT_VENDEDOR FV on (FV.EMPRESA = TCC.EMPRESA and FV.REVENDA = TCC.REVENDA and FV.VENDEDOR = TCC.VENDEDOR)
                             where TCC.FICHA is null
                               and TCC.EMPRESA = {Empresa}
                               and TCC.REVENDA = {Revenda} 
                               {SqlUsuario}";

            return MelveLin.Utils.Conexao.GetInstance().GetScalar<int>(Sql);
        }

        /// <summary>
        /// Returns a customer id for the prospect. It reuses an existing customer when one is
        /// found, fills in missing person records and changed contact data, and otherwise registers
        /// a simplified customer.
        /// </summary>
        public int BuscarCliente(DadosClienteCampanhaModel Filtros)
        {
            FatClienteModulo FatClienteModuloRef = new FatClienteModulo();

            if (!String.IsNullOrEmpty(Filtros.Telefone))
            {
                // The pattern [^0-9] and an empty replacement go to a Replace overload that takes
                // RegexOptions; as a regex, the pattern matches every non-digit. Null or empty
                // input becomes "".
                Filtros.Telefone = Filtros.Telefone.Replace(@"[^0-9]", "", RegexOptions.None);
            }
            else
            {
                Filtros.Telefone = "";
            }

            if (!String.IsNullOrEmpty(Filtros.Celular))
            {
                Filtros.Celular = Filtros.Celular.Replace(@"[^0-9]", "", RegexOptions.None);
            }
            else
            {
                Filtros.Celular = "";
            }

            // These receive the area code and number that CNPUtils.SeparaTelefone writes back
            // through ref. They stay null when it does not set them.
            int? DDDTelefone = null, Telefone = null, DDDCelular = null, Celular = null;
            int TipoPessoa = 0, Cliente = 0;

            CNPUtils.SeparaTelefone(Filtros.Telefone, ref DDDTelefone, ref Telefone);
            CNPUtils.SeparaTelefone(Filtros.Celular, ref DDDCelular, ref Celular);

            //Verificando se busca por CNPJ ou CPF
            string strTelefone = "";
            string strCelular = "";

            // A lifted comparison with a null int? is false, so a missing number leaves the search
            // string empty.
            if (Telefone > 0)
                strTelefone = Telefone.ToString();
            if (Celular > 0)
                strCelular = Celular.ToString();

            if (Filtros.Cpf > 0)
            {
                // A document longer than 11 digits is treated as a legal entity (TipoPessoa 1).
                // For example, an 11-digit CPF keeps 0 and a 14-digit number becomes 1. Leading
                // zeros are lost because Cpf is numeric.
                if (Filtros.Cpf.ToString().Length > 11)
                {
                    TipoPessoa = 1;
                }

                Cliente = FatClienteModuloRef.ObterCliente(Filtros.Cpf);
            }

            // The lookup by name, phone, cellphone and e-mail runs only when there is no document
            // or the document found no customer. Both lookups run before the transaction starts.
            if (Cliente <= 0)
            {
                Cliente = FatClienteModuloRef.ObterCliente(Filtros.NomeCliente, strTelefone, strCelular, Filtros.Email);
            }

            //INICIANDO TRANSAÇÃO PARA VALIDAÇÕES
            Conexao conexao = new Conexao();
            conexao.IniciaTransacao();
            Conexao.obj = conexao;
            //INICIANDO TRANSAÇÃO PARA VALIDAÇÕES 
            try
            {
                if (Cliente > 0)
                {
                    //Validação
                    if (Filtros.Cpf > 0)
                    {
                        // For an individual, a pessoa física row with the CPF is created only if
                        // the customer has none. For a legal entity, a pessoa jurídica row is
                        // created instead, with tax flags taken from the company and dealer
                        // parameters and an exempt state registration.
                        if (TipoPessoa == 0)
                        {
                            FatPessoaFisicaModulo fatPessoaFisicaModulo = new FatPessoaFisicaModulo();

                            var vpessoafisica = fatPessoaFisicaModulo.ExistePessoaFisica(Cliente);

                            if (!vpessoafisica)
                            {
                                var vModelPessoaFisica = new FatPessoaFisicaSimplificado()
                                {
                                    Cliente = Cliente,
                                    CPF = Filtros.Cpf,
                                    Contador = 0
                                };

                                fatPessoaFisicaModulo.PostPessoaFisicaSimplificado(vModelPessoaFisica);
                            }
                        }
                        else
                        {
                            FatPessoaJuridicaModulo FatPessoaJuridicaModuloRef = new FatPessoaJuridicaModulo();

                            //Cria cadastro simplificado uma pessoa jurídica
                            if (!FatPessoaJuridicaModuloRef.ExistePessoaJuridica(Cliente))
                            {
                                var parametrosClienteSimplificado = new FatParametroModulo().ObterParametrosClienteSimplificado(Filtros.Empresa, Filtros.Revenda);
                                var vModelPessoaJuridica = new FatPessoaJuridicaSimplificado
                                {
                                    Cliente = Cliente,
                                    CGC = Filtros.Cpf.ToString(),
                                    InscricaoEstadual = "ISENTO",
                                    Contador = 0,
                                    IncidePISST = parametrosClienteSimplificado.MarcarIndicePISST,
                                    IncideCofinsST = parametrosClienteSimplificado.MarcarIndiceCofinsST,
                                    IncideCSLL = parametrosClienteSimplificado.MarcarIndiceCSLL,
                                    CalculaPCCPecas = parametrosClienteSimplificado.MarcarTributaPCCPecas,
                                    ValBasePCC = parametrosClienteSimplificado.ValorInicialBasePCC,
                                };

                                FatPessoaJuridicaModuloRef.PostPessoaJuridicaSimplificado(vModelPessoaJuridica);
                            }
                        }
                    }

                    //Insercao de Detalhes do cliente
                    var DadosContatoRetorno = FatClienteModuloRef.ObterDadosContatoCliente(Cliente);

                    //Cria o objeto de atualização, para otimizar a atualização dos dados
                    var DadosContatoAlteracao = JsonConvert.DeserializeObject<FatClienteDadosContatoModel>(JsonConvert.SerializeObject(DadosContatoRetorno));
                    bool Atualizar = false;

                    //Atualiza o nome
                    if (!String.IsNullOrEmpty(Filtros.NomeCliente))
                    {
                        // Names are compared without regard to case, and a new name is stored in
                        // upper case; an empty stored name is always replaced.
                        if (String.IsNullOrEmpty(DadosContatoRetorno.Nome) || (DadosContatoRetorno.Nome.ToUpper() != Filtros.NomeCliente.ToUpper()))
                        {
                            DadosContatoAlteracao.Nome = Filtros.NomeCliente.ToUpper();
                            Atualizar = true;
                        }
                    }

                    //Atualiza o e-mail
                    if (!String.IsNullOrEmpty(Filtros.Email))
                    {
                        //Pessoa Física atualiza EmailCasa
                        if (TipoPessoa == 0)
                        {
                            if (String.IsNullOrEmpty(DadosContatoRetorno.EMailCasa) || (DadosContatoRetorno.EMailCasa.ToUpper() != Filtros.Email.ToUpper()))
                            {
                                DadosContatoAlteracao.EMailCasa = Filtros.Email.ToUpper();
                                Atualizar = true;
                            }
                        }
                        //Pessoa Jurídica atualiza EmailTrabalho
                        else
                        {
                            if (String.IsNullOrEmpty(DadosContatoRetorno.EMailTrabalho) || (DadosContatoRetorno.EMailTrabalho.ToUpper() != Filtros.Email.ToUpper()))
                            {
                                DadosContatoAlteracao.EMailTrabalho = Filtros.Email.ToUpper();
                                Atualizar = true;
                            }
                        }
                    }

                    //Atualiza DDD do Telefone
                    if (DadosContatoRetorno.DddTelefone != DDDTelefone)
                    {
                        if (DDDTelefone != null)
                        {
                            DadosContatoAlteracao.DddTelefone = DDDTelefone;
                            Atualizar = true;
                        }
                    }
                    //Atualiza Telefone
                    if (DadosContatoRetorno.Telefone != (long?)Telefone)
                    {
                        if (Telefone != null)
                        {
                            DadosContatoAlteracao.Telefone = Telefone != null ? (long?)Telefone : null;
                            Atualizar = true;
                        }
                    }
                    //Atualizar o DDD do Celular
                    if (DadosContatoRetorno.DddCelular != DDDCelular)
                    {
                        if (DDDCelular != null)
                        {
                            DadosContatoAlteracao.DddCelular = DDDCelular;
                            Atualizar = true;
                        }
                    }
                    //Atualiza o Celular
                    if (DadosContatoRetorno.Celular != (long?)Celular)
                    {
                        if (Celular != null)
                        {
                            DadosContatoAlteracao.Celular = Celular != null ? (long?)Celular : null;
                            Atualizar = true;
                        }
                    }

                    // The update runs only if at least one field changed. It receives company,
                    // dealer and user along with the old and new data.
                    if (Atualizar)
                    {
                        FatClienteModuloRef.AtualizaDadosContatoCliente(DadosContatoRetorno, DadosContatoAlteracao, Filtros.Empresa, Filtros.Revenda, Filtros.Usuario);
                    }
                }
                else
                {
                    // For a new customer, a cellphone of 1 to 8 digits is dropped together with
                    // its area code. For example, 12345678 is cleared and 912345678 is kept.
                    if(Celular > 0)
                    {
                        if (Celular.ToString().Length <= 8 && Celular.ToString().Length >= 1)
                        {
                            DDDCelular = null;
                            Celular = null;
                        }
                    }


                    // Registers a simplified customer of Tipo 'P' without requiring a document or
                    // phone check. An empty document is sent when Cpf is zero or less, and a null
                    // e-mail is sent as "".
                    var parametrosCliente = new MelveLin.DTO.Models.Geral.Compartilhado.ParametrosCadastrarCliente
                    {
                        Empresa = Filtros.Empresa,
                        Revenda = Filtros.Revenda,
                        Nome = Filtros.NomeCliente.ToUpper(),
                        DDD = DDDTelefone,
                        Telefone = Telefone != null ? (long?)Telefone : null,
                        DDDCelular = DDDCelular,
                        Celular = Celular != null ? (long?)Celular : null,
                        TipoPessoa = TipoPessoa,
                        ObrigaCPFCNPJ = false,
                        EmailCasa = (Filtros.Email ?? "").ToUpper(),
                        BPVCategoria = false,
                        VerificaTelefone = false,
                        Tipo = 'P',
                        CPFCNPJ = Filtros.Cpf > 0 ? Filtros.Cpf.ToString() : "",
                        UsuarioVendedor = Filtros.Usuario
                    };

                    // The new customer's id replaces the zero or negative value from the lookups
                    // and is what the method returns.
                    Cliente = new MelveLin.Geral.Compartilhado.Modulos.Cadastro.ClienteSimplificadoModulo().CadastrarClienteSimplificado(parametrosCliente).Cliente;
                }

                //FINALIZANDO TRANSAÇÃO DE VALIDAÇÕES
                conexao.FazCommit();
                conexao.FechaConexao();
                Conexao.obj.FechaConexao();

                Conexao.obj = null;
                //FINALIZANDO TRANSAÇÃO DE VALIDAÇÕES  
            }
            catch (Exception e)
            {
                // On any failure, the work done inside the transaction is rolled back and the
                // error is rethrown as BeltaroParametrosRequestInvalidos with the original
                // message. Lookups that ran before the transaction are not affected.
                conexao.FazRollback();
                conexao.FechaConexao();
                Conexao.obj.FechaConexao();

                Conexao.obj = null;

                throw new BeltaroParametrosRequestInvalidos("Falha ao buscar cliente, campanha T-DO. " + e.Message);
            }

            // The id is either the customer found by the lookups or the one just registered.
            return (Cliente);

        }
    }
}
