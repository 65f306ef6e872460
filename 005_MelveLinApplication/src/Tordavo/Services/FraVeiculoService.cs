/*
 * Looks up a vehicle by plate through FraApiService and reconciles it with the local
 * OfiFichaSeguimento record, reporting a green or red EnumSemaforoVeiculoTordavo and storing an
 * "S"/"N" catalogue flag per chassis. ObterVeiculoPorPlaca feeds the three public flows:
 * ConsultaVeiculoVinculadoCatalogo only reports, ConsultaVeiculoVinculadoCatalogoAsync also writes
 * the flag and annotates a caller-supplied list, and VinculaVeiculoCatalogo creates or rewrites
 * the record. Creating or rewriting goes through IncluirDadosVeiculoTordavo, which resolves marca,
 * família, modelo and cor inside one DbContext transaction, inserting whatever is missing. Each
 * step needs the previous one's result: família needs marca, and modelo needs família.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Responses.Tordavo;
using MelveLin.DTO.Results.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Veiculo;
using MelveLin.Veiculo.Modulo;
using Newtonsoft.Json;

namespace MelveLin.Application.Tordavo.Services;

/// <summary>
/// The modelo, família, cor and marca helpers receive the DbContext passed in, so they can join the
/// transaction opened in IncluirDadosVeiculoTordavo. The API, parameter and OfiFichaSeguimento
/// helpers are built with their parameterless constructors instead.
/// </summary>
public class FraVeiculoService:BaseModulo
{
    private readonly CoresModulo coresModulo;
    private readonly VeiModeloModulo veiModeloModulo;
    private readonly VeiFamiliaModulo veiFamiliaModulo;
    private readonly FraMarcaService fraMarcaService;
    private readonly FraApiService fraApiService = new();
    private readonly OfiParametroModulo ofiParametroModulo = new();
    private readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo = new();
    /// <summary>
    /// One-letter fallbacks used when a record's Combustivel or TipoVeiculo is blank; the
    /// conversion to the model also falls back to 'S' for TipoPintura.
    /// </summary>
    private const char CombustivelPadrao = 'B';
    private const char TipoVeiculoPadrao = 'P';
    public FraVeiculoService() : this(null){}
    public FraVeiculoService(IMelveLinDbContext dbContext) : base(dbContext)
    {
        veiModeloModulo = new(DbContext);
        veiFamiliaModulo = new(DbContext);
        coresModulo = new(DbContext);
        fraMarcaService = new(DbContext);
    }
    /// <summary>
    /// Fetches communication parameters for the empresa/revenda, sends a plate request built from
    /// them and deserializes the JSON text returned with Newtonsoft. The consultaVeiculoApenasBD
    /// flag is only forwarded in the request; VinculaVeiculoCatalogo is the one caller that checks
    /// the deserialized result for null.
    /// </summary>
    public FraVeiculoPlacaResponse ObterVeiculoPorPlaca(int empresa, int revenda, string placa, bool consultaVeiculoApenasBD = false)
    {
        var paramsCom = fraApiService.ObterParametrosComunicacaoTordavo(empresa, revenda);
        var request = new FraVeiculoPlacaRequest(paramsCom, placa, consultaVeiculoApenasBD);
        var retorno = fraApiService.ObterDadosTordavo<FraVeiculoPlacaRequest>(paramsCom, request);
        return JsonConvert.DeserializeObject<FraVeiculoPlacaResponse>(retorno);
    }
    /// <summary>
    /// True only when a local record exists, the API returned a vehicle, and chassi, AnoFabricacao
    /// and AnoModelo all match exactly. Example: the same chassi with AnoModelo 2020 locally and
    /// 2021 from the API gives false.
    /// </summary>
    private static bool VeiculoVinculadoCatalogo(FraVeiculoPlacaResponse veiculoAppTordavo, OfiFichaSeguimento fichaSeguimento)
    {
        return fichaSeguimento != null
               && veiculoAppTordavo.Veiculo != null
               && fichaSeguimento.Chassi == veiculoAppTordavo.Veiculo.Chassi
               && fichaSeguimento.AnoFabricacao == veiculoAppTordavo.Veiculo.AnoFabricacao
               && fichaSeguimento.AnoModelo == veiculoAppTordavo.Veiculo.AnoModelo;
    }
    public FraVeiculoVinculadoCatalogoResponse ConsultaVeiculoVinculadoCatalogo(FraVeiculoRequest request)
    {
        // The plate is uppercased on the caller's request object itself, so the caller sees the
        // change. The later plate lookup uses the uppercased value.
        request.Placa = request.Placa.ToUpper();
        var veiculoAppTordavo = ObterVeiculoPorPlaca(request.Empresa, request.Revenda, request.Placa, true);
        // With no vehicle from the API, the answer is red without reading the local record; the
        // remaining monthly query count is still passed through.
        if (veiculoAppTordavo.Veiculo == null)
        {
            return new FraVeiculoVinculadoCatalogoResponse()
            {
                ConsultasRestantesMesTordavo = veiculoAppTordavo.ConsultasRestantesMesTordavo,
                SemaforoVeiculoTordavo = EnumSemaforoVeiculoTordavo.Vermelho
            };
        }
        var fichaSegmento = ofiFichaSeguimentoModulo.ObterFichaSeguimentoPlaca(request.Placa);
        return new FraVeiculoVinculadoCatalogoResponse()
        {
            ConsultasRestantesMesTordavo = veiculoAppTordavo.ConsultasRestantesMesTordavo,
            SemaforoVeiculoTordavo = VeiculoVinculadoCatalogo(veiculoAppTordavo, fichaSegmento)
                ? EnumSemaforoVeiculoTordavo.Verde : EnumSemaforoVeiculoTordavo.Vermelho
        };
    }
    /// <summary>
    /// Runs synchronously and returns an already-completed task on every path. The list entry is
    /// matched on empresa, revenda and uppercased plate, and receives the resulting semaphore.
    /// </summary>
    public Task ConsultaVeiculoVinculadoCatalogoAsync(FraVeiculoRequest request, IList<AutoShopOfiFichaSeguimentoModel> fichaSeg)
    {
        request.Placa = request.Placa.ToUpper();
        var veiculoAppTordavo = ObterVeiculoPorPlaca(request.Empresa, request.Revenda, request.Placa, true);
        var fichaRetorno = fichaSeg.FirstOrDefault(x => x.Empresa == request.Empresa && x.Revenda == request.Revenda && x.Placa.ToUpper() == request.Placa);
        // With no API vehicle and a matching entry, the flag is set to "N" using the entry's
        // chassi, because there is no API chassi to use.
        if (veiculoAppTordavo.Veiculo == null && fichaRetorno != null)
        {
            ofiFichaSeguimentoModulo.UpdateVinculadoCatalogo(fichaRetorno.Chassi, "N");
            fichaRetorno.VeiculoVinculadoCatalogo = new FraVeiculoVinculadoCatalogoResponse()
            {
                ConsultasRestantesMesTordavo = veiculoAppTordavo.ConsultasRestantesMesTordavo,
                SemaforoVeiculoTordavo = EnumSemaforoVeiculoTordavo.Vermelho
            };
            return Task.Delay(0);
        }
        // Also reached with no API vehicle and no list entry. VeiculoVinculadoCatalogo is then
        // false, and since fichaRetorno is null nothing is written.
        var fichaSegmento = ofiFichaSeguimentoModulo.ObterFichaSeguimentoPlaca(request.Placa);
        var vinculado = VeiculoVinculadoCatalogo(veiculoAppTordavo, fichaSegmento);
        if (fichaRetorno != null)
        {
            fichaRetorno.VeiculoVinculadoCatalogo = new FraVeiculoVinculadoCatalogoResponse()
            {
                ConsultasRestantesMesTordavo = veiculoAppTordavo.ConsultasRestantesMesTordavo,
                SemaforoVeiculoTordavo = vinculado
                    ? EnumSemaforoVeiculoTordavo.Verde : EnumSemaforoVeiculoTordavo.Vermelho
            };
            // Here the flag is keyed by the API chassi, which can differ from the stored chassi
            // when VeiculoVinculadoCatalogo is false.
            ofiFichaSeguimentoModulo.UpdateVinculadoCatalogo(veiculoAppTordavo.Veiculo.Chassi, vinculado ? "S" : "N");    
        }
        return Task.Delay(0);
    }
    
     
    /// <summary>
    /// Queries the API without the database-only flag and throws BeltaroException when no vehicle
    /// comes back. The flag is set to "N" before any record work and set to "S" only after the
    /// record has been confirmed or rewritten.
    /// </summary>
    public FraVeiculoVinculadoCatalogoResponse VinculaVeiculoCatalogo(FraVeiculoRequest request)
    {
        request.Placa = request.Placa.ToUpper();
        var veiculoAppTordavo = ObterVeiculoPorPlaca(request.Empresa, request.Revenda, request.Placa);
        if (veiculoAppTordavo == null || veiculoAppTordavo.Veiculo == null) 
            throw new BeltaroException("Veículo não identificado no Catálogo de peças!");
        var fichaSeguimento = ObterFichaSegmentoPorChassiPlaca(request, veiculoAppTordavo);
        ofiFichaSeguimentoModulo.UpdateVinculadoCatalogo(veiculoAppTordavo.Veiculo.Chassi, "N");
        // When no record exists by chassi or plate, a simplified record is created and green is
        // returned from here, so the final "S" update is not reached on this path.
        if(fichaSeguimento == null)
            return ProcessarParametrosResumidoAutoshop(request, veiculoAppTordavo);
        // A mismatching record is converted to the model, given the API vehicle, resolved against
        // the catalogue (which also overwrites chassi and years from the API), converted back and
        // saved.
        if (!VeiculoVinculadoCatalogo(veiculoAppTordavo, fichaSeguimento))
        {
            var autoShopOfiFichaSeguimentoModel = OfiFichaSeguimentoToAutoShopOfiFichaSeguimentoModel(fichaSeguimento);
            autoShopOfiFichaSeguimentoModel.FraVeiculo = veiculoAppTordavo.Veiculo;
            autoShopOfiFichaSeguimentoModel = IncluirDadosVeiculoTordavo(autoShopOfiFichaSeguimentoModel);
            fichaSeguimento = AutoShopOfiFichaSeguimentoModelToOfiFichaSeguimento(autoShopOfiFichaSeguimentoModel);
            ofiFichaSeguimentoModulo.AtualizaFichaSeguimentoSimplificada(fichaSeguimento);
        }
        ofiFichaSeguimentoModulo.UpdateVinculadoCatalogo(veiculoAppTordavo.Veiculo.Chassi, "S");
        return new FraVeiculoVinculadoCatalogoResponse()
        {
            ConsultasRestantesMesTordavo = veiculoAppTordavo.ConsultasRestantesMesTordavo,
            SemaforoVeiculoTordavo = EnumSemaforoVeiculoTordavo.Verde
        };
    }

    /// <summary>
    /// Looks up the record by API chassi first and falls back to the plate. When the plate finds a
    /// record stored under another chassi, a chassis change is processed for the request's
    /// empresa/revenda. The returned object still holds the old chassi. Example: stored "A", API
    /// "B" runs the change A→B, and the caller then sees a mismatch and rewrites the record with
    /// "B".
    /// </summary>
    private OfiFichaSeguimento ObterFichaSegmentoPorChassiPlaca(FraVeiculoRequest request, FraVeiculoPlacaResponse veiculoAppTordavo)
    {
        var fichaSeguimento = ofiFichaSeguimentoModulo.ObterFichaSeguimento(new ObterFichaSeguimentoRequest
        {
            Chassi = veiculoAppTordavo.Veiculo.Chassi
        });
        if (fichaSeguimento == null)
        {
            fichaSeguimento = ofiFichaSeguimentoModulo.ObterFichaSeguimentoPlaca(request.Placa);
            if (fichaSeguimento == null)
                return fichaSeguimento;
        }
        if (fichaSeguimento.Chassi != veiculoAppTordavo.Veiculo.Chassi)
        {
            var ofiAlteracaoNumeroChassiModulo = new OfiAlteracaoNumeroChassiModulo();
            ofiAlteracaoNumeroChassiModulo.ProcessarAlteracaoChassi(new OfiAlteracaoNumeroChassiModel()
            {
                ChassiAnterior = fichaSeguimento.Chassi,
                ChassiNovo = veiculoAppTordavo.Veiculo.Chassi,
                Empresa = request.Empresa,
                Revenda = request.Revenda
            });
        }
        return fichaSeguimento;
    }

    /// <summary>
    /// Builds a new record from the defaults returned by ObterParametrosResumidoAutoshop (modelo,
    /// combustível, categoria), plus a colour matched by the API description or the first colour
    /// registered.
    /// </summary>
    private FraVeiculoVinculadoCatalogoResponse ProcessarParametrosResumidoAutoshop(FraVeiculoRequest request, FraVeiculoPlacaResponse veiculoAppTordavo)
    {
        var parametros = ofiParametroModulo.ObterParametrosResumidoAutoshop(request.Empresa, request.Revenda, 0);
        var cor = coresModulo.GetCorPorDescricaoOuPrimeiroRegistro(request.Empresa, veiculoAppTordavo.Veiculo.Cor);
        var modeloResumido = new AutoShopOfiFichaSeguimentoModel()
        {
            Empresa = request.Empresa,
            Revenda = request.Revenda,
            Placa = request.Placa,
            Chassi = veiculoAppTordavo.Veiculo.Chassi,
            AnoFabricacao = veiculoAppTordavo.Veiculo.AnoFabricacao,
            AnoModelo = veiculoAppTordavo.Veiculo.AnoModelo,
            Modelo = parametros.ModeloSelecionado.ModeloSimplificado,
            Combustivel = parametros.CombustivelSelecionado.TipoCombustivel.Value,
            Cor = cor.Codigo,
            Categoria = parametros.CategoriaSelecionada.CategoriaVeiculo.Value,
            TipoVeiculo = 'P',
            FraVeiculo = veiculoAppTordavo.Veiculo
        };
        // Replaces the default Modelo and Cor codes with catalogue ones, inserting any that are
        // missing, before the record is inserted.
        modeloResumido = IncluirDadosVeiculoTordavo(modeloResumido);
        ofiFichaSeguimentoModulo.NovaFichaSeguimentoSimplificada(modeloResumido);
        return new FraVeiculoVinculadoCatalogoResponse()
        {
            ConsultasRestantesMesTordavo = veiculoAppTordavo.ConsultasRestantesMesTordavo,
            SemaforoVeiculoTordavo = EnumSemaforoVeiculoTordavo.Verde
        };
    }

    /// <summary>
    /// Validates the model with the "I" argument before resolving catalogue data; the validation
    /// runs outside the transaction.
    /// </summary>
    public AutoShopOfiFichaSeguimentoModel ObterVeiculoModeloDadosTordavo(AutoShopOfiFichaSeguimentoModel fichaSeguimento)
    {
        ofiFichaSeguimentoModulo.ValidaFichaSeguimentoSimplificada(fichaSeguimento, "I");
        return IncluirDadosVeiculoTordavo(fichaSeguimento);
    }

    /// <summary>
    /// The incoming Modelo is the template: its família supplies the default marca and tipo, and
    /// its service fields are copied into any new modelo. Any exception rolls back the whole chain
    /// and is rethrown. The final field filling happens after commit and touches no database.
    /// </summary>
    public  AutoShopOfiFichaSeguimentoModel IncluirDadosVeiculoTordavo(AutoShopOfiFichaSeguimentoModel fichaSeguimento)
    {
        var transaction = DbContext.BeginTrasaction();
        try
        {
            var modeloVeiculo = veiModeloModulo.ObterRegistroVeiModelo(fichaSeguimento.Empresa, fichaSeguimento.Modelo, transaction);
            var familiaVeiculo = veiFamiliaModulo.ObterRegistroVeiFamilia(fichaSeguimento.Empresa, modeloVeiculo.Familia, transaction);
            var marca = InsereMarca(fichaSeguimento.FraVeiculo, familiaVeiculo.Marca, transaction);
            var familia = InsereFamilia(fichaSeguimento, marca, familiaVeiculo, transaction);
            fichaSeguimento.Modelo = InsereModelo(fichaSeguimento, familia, modeloVeiculo, transaction);
            fichaSeguimento.Cor = InsereCor(fichaSeguimento, transaction);
            DbContext.CommitTransaction(transaction);
            return MontaAutoShopOfiFichaSeguimento(fichaSeguimento);
        }
        catch (Exception)
        {
            DbContext.RollbackTransaction(transaction);
            throw;
        }
    }

    /// <summary>
    /// An empty API marca falls back to the template família's marca; otherwise FraMarcaService
    /// returns the marca code, inserting it within the transaction where needed.
    /// </summary>
    private string InsereMarca(FraVeiculoResponse veiculoTordavo, string marcaDefault, IDbTransaction transaction)
    {
        if (string.IsNullOrEmpty(veiculoTordavo.Marca))
            return marcaDefault;
        return fraMarcaService.InsereMarca(veiculoTordavo.Marca, transaction);
    }

    /// <summary>
    /// The API's Marca text is used as the família description, filtered by marca and a tipo
    /// derived from the segment. The first existing match with the same marca is reused. Otherwise
    /// the next família number is taken, novoUsado is set to "T", and the row is inserted.
    /// </summary>
    private int InsereFamilia(AutoShopOfiFichaSeguimentoModel fichaSeguimento, string marca, VeiFamiliaCompletaModel familiaDefault, IDbTransaction transaction)
    {
        var familiaBase = new VeiFamiliaModel()
        {
            empresa = fichaSeguimento.Empresa,
            marca = marca,
            desFamilia = fichaSeguimento.FraVeiculo.Marca,
            tipoFamilia = ObterTipoFamiliaTordavo(fichaSeguimento.FraVeiculo.Segmento, familiaDefault)
        };
        var retorno = veiFamiliaModulo.ObterListaVeiFamilia(familiaBase, transaction);
        if (retorno.Count > 0)
            return retorno.Find(x => x.marca == marca).familia;
        familiaBase.familia = veiFamiliaModulo.ProximoNumeroVeiFamilia(fichaSeguimento.Empresa, transaction);
        familiaBase.novoUsado = "T";
        veiFamiliaModulo.InsereNovaFamiliaBase(familiaBase, transaction);
        return familiaBase.familia;
    }

    private string InsereModelo(AutoShopOfiFichaSeguimentoModel fichaSeguimento, int familia, VeiModeloCompletoModel modeloDefault, IDbTransaction transaction)
    {
        // Only the first API modelo description is used. When there is none, the record keeps its
        // current Modelo code.
        var descModelo = fichaSeguimento.FraVeiculo.Modelo.FirstOrDefault();
        if (string.IsNullOrEmpty(descModelo)) 
            return fichaSeguimento.Modelo;
            
        var modelosData = new BuscaModeloRequest()
        {
            Empresa = fichaSeguimento.Empresa,
            DescricaoModelo = descModelo,
            Familia = familia
        };
        // An existing modelo with this description in the família wins, and its code is returned.
        var retorno = veiModeloModulo.BuscarModelos(modelosData, transaction);
        if (retorno.Any())
            return retorno[0].Modelo;
        var modelo = GeraIdModelo(fichaSeguimento.Empresa, fichaSeguimento.FraVeiculo.Modelo.FirstOrDefault(), 20, transaction);
        var modeloRequest = new SalvarVeiModeloRequestModel()
        {
            Empresa = fichaSeguimento.Empresa,
            Modelo = modelo,
            DesModelo = fichaSeguimento.FraVeiculo.Modelo.FirstOrDefault(),
            Familia = familia,
            ModeloServico = modeloDefault.ModeloServico,
            Formula = modeloDefault.Formula,
            CotaAtribuicao = modeloDefault.CotaAtribuicao,
            PercentualLucro = modeloDefault.PercentualLucro
        };
        var retornoModelo = veiModeloModulo.SalvarVeiModelo(modeloRequest, transaction);
        // Success is detected by the word "sucesso" in the returned message. The row is then read
        // back so that the stored code is returned; any other message raises ArgumentException,
        // and the caller's catch rolls the transaction back.
        if (retornoModelo.Contains("sucesso"))
            return veiModeloModulo.ObterRegistroVeiModelo(fichaSeguimento.Empresa, modelo, transaction).Modelo;
        throw new ArgumentException ("Erro ao inserir Modelo do Catálogo Tordavo");
    }

    /// <summary>
    /// Maps exact, case-sensitive segment texts to one-letter família types, for example "Motos" →
    /// "M". Any other text, null included, takes the template família's TipoFamilia.
    /// </summary>
    private string ObterTipoFamiliaTordavo(string segmento, VeiFamiliaCompletaModel familiaDefault)
    {
        string familiaRetorno;
        switch (segmento)
        {
            case "Automóveis e Utilitários Leves":
                familiaRetorno = "A";
                break;
            case "Caminhões":
                familiaRetorno = "C";
                break;
            case "Máquinas Agricola":
                familiaRetorno = "T";
                break;
            case "Motos": 
                familiaRetorno = "M";
                break;
            case "Ônibus":
                familiaRetorno = "O";
                break;
            default:
                familiaRetorno = familiaDefault.TipoFamilia.ToString();
                break;
        }
        return familiaRetorno;
    }
    
    private string InsereCor(AutoShopOfiFichaSeguimentoModel fichaSeguimento, IDbTransaction transaction)
    {
        // Prefers the API colour description and otherwise uses the record's current Cor, both
        // uppercased. The lookup is by description, and the first hit's code is returned.
        var desCor = !string.IsNullOrEmpty(fichaSeguimento.FraVeiculo.Cor) ? fichaSeguimento.FraVeiculo.Cor.ToUpper() : fichaSeguimento.Cor.ToUpper();
        var retorno = coresModulo.ObterListaVeiCor(fichaSeguimento.Empresa, desCor, transaction);
        if (retorno.Any())
            return retorno[0].Cor;
        var cor = GeraIdCor(fichaSeguimento.Empresa, desCor, 10, transaction);
        // An empty generated code, or a failed insert, falls back to the record's current Cor
        // uppercased.
        if (string.IsNullOrEmpty(cor)) 
            return fichaSeguimento.Cor.ToUpper();
        var corModel = new VeiCorModel()
        {
            Empresa = fichaSeguimento.Empresa,
            Cor = cor,
            DesCor = desCor
        };
        return coresModulo.CriaRegistroVeiCor(corModel, transaction).Contains("sucesso") ? cor : fichaSeguimento.Cor.ToUpper();
    }
    
    /// <summary>
    /// Tries the description truncated to the maximum, then up to ten variants with a trailing
    /// digit 0–9 that keep within the limit. Example with max 10: "AZUL" taken tries "AZUL0",
    /// "AZUL1"…, while "VERMELHO ESCURO" tries "VERMELHO E", then "VERMELHO 0", "VERMELHO 1"…. If
    /// all are taken, the last candidate is returned even though it exists.
    /// </summary>
    private string GeraIdCor(int empresa, string desCor, int tamanhoMaximo, IDbTransaction transaction)
    {
        var cor = desCor.Length <= tamanhoMaximo ? desCor : desCor.Substring(0, tamanhoMaximo);
        if (coresModulo.ObterRegistroVeiCor(new VeiCorBaseModel {Empresa = empresa, Cor = cor }, transaction) == null)
            return cor;
        for (var i = 0; i < 10; i++)
        {
            cor = desCor.Length < tamanhoMaximo ? 
                desCor + i : desCor.Substring(0, tamanhoMaximo - 1) + i;
            if (coresModulo.ObterRegistroVeiCor(new VeiCorBaseModel {Empresa = empresa, Cor = cor }, transaction) == null)
                return cor;
        }
        return cor;
    }

    /// <summary>
    /// Same scheme as GeraIdCor but checked against modelo records, with InsereModelo passing a
    /// 20-character limit. A description of exactly 20 characters gets its 20th character replaced
    /// by the digit.
    /// </summary>
    private string GeraIdModelo(int empresa, string desModelo, int tamanhoMaximo, IDbTransaction transaction)
    {
        var modelo = desModelo.Length <= tamanhoMaximo ? desModelo : desModelo.Substring(0, tamanhoMaximo);
        if (veiModeloModulo.ObterRegistroVeiModelo(empresa, modelo, transaction) == null)
            return modelo;
        for (var i = 0; i < 10; i++)
        {
            modelo = desModelo.Length < tamanhoMaximo ? 
                desModelo + i : desModelo.Substring(0, tamanhoMaximo - 1) + i;
            if (veiModeloModulo.ObterRegistroVeiModelo(empresa, modelo, transaction) == null)
                return modelo;
        }
        return modelo;
    }
    
    /// <summary>
    /// Chassi and years are overwritten from the API vehicle, so a later VeiculoVinculadoCatalogo
    /// check against the same vehicle matches once this model is saved.
    /// </summary>
    private AutoShopOfiFichaSeguimentoModel MontaAutoShopOfiFichaSeguimento(AutoShopOfiFichaSeguimentoModel fichaSeguimento)
    {
        fichaSeguimento.Chassi = fichaSeguimento.FraVeiculo.Chassi;
        fichaSeguimento.AnoFabricacao = fichaSeguimento.FraVeiculo.AnoFabricacao;
        fichaSeguimento.AnoFabricacao = fichaSeguimento.FraVeiculo.AnoFabricacao;
        fichaSeguimento.AnoModelo = fichaSeguimento.FraVeiculo.AnoModelo;
        fichaSeguimento.Combustivel = !string.IsNullOrEmpty(fichaSeguimento.Combustivel.ToString()) ? fichaSeguimento.Combustivel : CombustivelPadrao;
        fichaSeguimento.TipoVeiculo = !string.IsNullOrEmpty(fichaSeguimento.TipoVeiculo.ToString()) ? fichaSeguimento.TipoVeiculo : TipoVeiculoPadrao;
        return fichaSeguimento;
    }

    /// <summary>
    /// Char fields become one-character strings; Empresa and Revenda are not carried over.
    /// </summary>
    private OfiFichaSeguimento AutoShopOfiFichaSeguimentoModelToOfiFichaSeguimento(AutoShopOfiFichaSeguimentoModel autoShopOfiFichaSeguimentoModel)
    {
        return new OfiFichaSeguimento()
        {
            Modelo = autoShopOfiFichaSeguimentoModel.Modelo, 
            Chassi = autoShopOfiFichaSeguimentoModel.Chassi,
            Placa = autoShopOfiFichaSeguimentoModel.Placa,
            AnoFabricacao = autoShopOfiFichaSeguimentoModel.AnoFabricacao,
            AnoModelo = autoShopOfiFichaSeguimentoModel.AnoModelo,
            Cor = autoShopOfiFichaSeguimentoModel.Cor,
            Categoria = autoShopOfiFichaSeguimentoModel.Categoria,
            TipoPintura = autoShopOfiFichaSeguimentoModel.TipoPintura.ToString(),
            TipoVeiculo = autoShopOfiFichaSeguimentoModel.TipoVeiculo.ToString(),
            Combustivel = autoShopOfiFichaSeguimentoModel.Combustivel.ToString()
        };
    }
    
    /// <summary>
    /// String fields are reduced to their first character, with blanks taking the defaults.
    /// Example: Combustivel "" becomes 'B', and TipoPintura "" becomes 'S'.
    /// </summary>
    private AutoShopOfiFichaSeguimentoModel OfiFichaSeguimentoToAutoShopOfiFichaSeguimentoModel(OfiFichaSeguimento ofiFichaSeguimento)
    {
        return new AutoShopOfiFichaSeguimentoModel()
        {
            Empresa = ofiFichaSeguimento.Empresa,
            Revenda = ofiFichaSeguimento.Revenda,
            Modelo = ofiFichaSeguimento.Modelo, 
            Chassi = ofiFichaSeguimento.Chassi,
            Placa = ofiFichaSeguimento.Placa,
            AnoFabricacao = ofiFichaSeguimento.AnoFabricacao,
            AnoModelo = ofiFichaSeguimento.AnoModelo,
            Cor = ofiFichaSeguimento.Cor,
            Categoria = ofiFichaSeguimento.Categoria,
            Combustivel = string.IsNullOrEmpty(ofiFichaSeguimento.Combustivel) ? CombustivelPadrao : ofiFichaSeguimento.Combustivel[0],
            TipoPintura = string.IsNullOrEmpty(ofiFichaSeguimento.TipoPintura) ? 'S' : ofiFichaSeguimento.TipoPintura[0],
            TipoVeiculo = string.IsNullOrEmpty(ofiFichaSeguimento.TipoVeiculo)? TipoVeiculoPadrao : ofiFichaSeguimento.TipoVeiculo[0]
        };
    }
}
