// MobileLicenceModulo: the licence of the mobile apps (its identification and security code in
// MOB_LICENCA, devices, features) and the mapping of DMS models onto the maker's vehicle types.
// The licence check stays in force and no key is made or kept here. Importing, renewing and
// synchronising the licence and registering, pairing or removing a device are answered by the
// licence server, which is not reachable from this build: RecusaServidorLicenca stands in for it
// and always refuses, so those actions end in a 412 error and grant nothing.
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.Mobile.Modulo
{
    public class MobileLicenceModulo : BaseModulo
    {
        private const string MENSAGEM_SERVIDOR_LICENCA = "Servidor de licenças do Mobile indisponível: a licença não foi validada e a operação foi recusada.";

        public MobileLicenceModulo() : base()
        {
        }

        public MobileLicenceModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// The licence as recorded here. Validity, device count, devices and features are only
        /// known once the licence server has confirmed the licence, so they stay empty.
        /// </summary>
        public MobileLicenceResponse ObterDados()
        {
            var sql = @"SELECT IDENTIFICACAO AS CodigoIdentificacao,
                               CODIGO_SEGURANCA AS CodigoSeguranca
                          FROM MOB_LICENCA";

            var licenca = DbContext.ObterLista<MobileLicenceResponse>(sql).FirstOrDefault() ?? new MobileLicenceResponse();
            licenca.ParametrosTela.NomeLicenca = "Licenca";
            licenca.ParametrosTela.ExtensaoLicenca = ".lic";
            licenca.ParametrosTela.MensagemAvisoImportarLicenca = string.IsNullOrEmpty(licenca.CodigoIdentificacao)
                ? "Nenhuma licença importada. Importe o arquivo de licença do Mobile."
                : string.Empty;
            licenca.ParametrosTela.BotaoDeParaModeloDRAROROVisivel = !string.IsNullOrEmpty(licenca.CodigoIdentificacao);
            return licenca;
        }

        public bool ConverteFotos()
        {
            return RecusaServidorLicenca<bool>();
        }

        /// <summary>
        /// The licence file is signed by the licence server and only that server can validate it.
        /// </summary>
        public void ImportarLicenca(byte[] arquivo)
        {
            if (arquivo == null || arquivo.Length == 0)
            {
                throw new BeltaroException("Arquivo de licença não informado.", 412);
            }

            RecusaServidorLicenca<bool>();
        }

        public MobileLicenceResponse ObterLicenca(string codigoSeguranca)
        {
            if (string.IsNullOrWhiteSpace(codigoSeguranca))
            {
                throw new BeltaroException("Código de segurança não informado.", 412);
            }

            return RecusaServidorLicenca<MobileLicenceResponse>();
        }

        public string InsereDispositivo(string alias)
        {
            if (string.IsNullOrWhiteSpace(alias))
            {
                throw new BeltaroException("Informe o nome do dispositivo.", 412);
            }

            return RecusaServidorLicenca<string>();
        }

        public void DeletaDispositivo(int id)
        {
            RecusaServidorLicenca<bool>();
        }

        public void ParearDispositivo(int id, string pinTemp)
        {
            if (string.IsNullOrWhiteSpace(pinTemp))
            {
                throw new BeltaroException("Informe o PIN de pareamento.", 412);
            }

            RecusaServidorLicenca<bool>();
        }

        public void SincronizaDados()
        {
            RecusaServidorLicenca<bool>();
        }

        /// <summary>
        /// The maker's vehicle types and the DMS models with the type each one is mapped to.
        /// </summary>
        public MobileLicenceDeParaModeloResponse ObterDeParaModelo()
        {
            var sql = @"SELECT MTV.ID AS Id,
                               MTV.ID_TIPO_VEICULO AS IdTipoVeiculo,
                               MTV.MARCA AS Marca,
                               MTV.DESCRICAO AS Descricao
                          FROM MOB_TIPO_VEICULO MTV
                         ORDER BY MTV.DESCRICAO";

            return new MobileLicenceDeParaModeloResponse
            {
                ModelosMontadora = DbContext.ObterLista<MobTipoVeiculoSimplesModel>(sql),
                ModelosDMS = new VeiModeloModulo(DbContext).ObterListaTipoVeiculo()
            };
        }

        /// <summary>
        /// Records, for each DMS model, the maker's vehicle type chosen for it, in one transaction.
        /// </summary>
        public void AtualizaDeParaModelo(MobileLicenceDeParaModeloRequest parametros)
        {
            if (parametros?.ModelosDMS == null || parametros.ModelosDMS.Count == 0)
            {
                return;
            }

            var veiModeloModulo = new VeiModeloModulo(DbContext);
            var transaction = DbContext.BeginTrasaction();
            try
            {
                foreach (var modelo in parametros.ModelosDMS)
                {
                    veiModeloModulo.AlteraTipoVeiculo(modelo.Empresa, modelo.Modelo, modelo.IdMontadora, transaction);
                }

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Called at start-up. Without an imported licence there is nothing to update; with one,
        /// the vehicle views come from the licence server, which refuses here.
        /// </summary>
        public void AtualizaNovoRegravaVisoes()
        {
            var identificacao = DbContext.ObterScalar<string>("SELECT IDENTIFICACAO FROM MOB_LICENCA");
            if (string.IsNullOrEmpty(identificacao))
            {
                return;
            }

            RecusaServidorLicenca<bool>();
        }

        /// <summary>
        /// Stand-in for the licence server, which is not here: every request to it is refused.
        /// </summary>
        private static T RecusaServidorLicenca<T>()
        {
            throw new BeltaroException(MENSAGEM_SERVIDOR_LICENCA, 412);
        }
    }
}
