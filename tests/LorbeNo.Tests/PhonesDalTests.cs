/*
 * Tests the PhonesDAL repositories directly against a temporary SQLite file. Db builds a database
 * from phone–organization links through UnitOfWork, saving in steps because each link needs ids
 * assigned by earlier saves. It keeps the unit so that Count and Dispose can reach it. The tests
 * check search matching and paging, which links count as current and which as history, and the
 * latest data version. Dispose releases the unit and the pooled connections so the file is no
 * longer held open when it is deleted.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PhonesDAL;
using PhonesDAL.Models;
using Xunit;

public class PhonesDalTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for every test, so the GUID file name keeps each test's
    /// database apart.
    /// </summary>
    readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
    UnitOfWork unit;

    // A new database holding the given links: each phone and organization is added once, linked,
    // saved, and the link closed when a date is given.
    async Task<UnitOfWork> Db(params (string Number, string Name, string Address, DateTime? Closed)[] links)
    {
        var context = new PhonesContext(path);
        context.Database.EnsureCreated();
        unit = new UnitOfWork(context);
        var repo = unit.PhoneRepository;
        foreach (var (number, name, address, closed) in links)
        {
            // Lookups by number and by name reuse rows added for earlier links, so a phone or
            // organization is added only once; PlaceId is simply set to the name.
            var phone = await repo.GetPhone(number);
            if (phone == null) repo.AddPhone(phone = new Phone { PhoneNumber = number });
            var org = await repo.GetOrganization(name);
            if (org == null) repo.AddOrganization(org = new Organization { PlaceId = name, Name = name, FormattedAddress = address });
            // This save assigns PhoneId and OrganizationId to new rows, and AddPhoneOrganization
            // needs both ids.
            await unit.SaveChanges();
            repo.AddPhoneOrganization(phone.PhoneId, org.OrganizationId);
            await unit.SaveChanges();
            if (closed == null) continue;
            // Closing reloads the saved link and sets its DeleteDate. A closed link drops out of
            // search and owner lookups and appears in history instead.
            var link = await repo.GetPhoneOrganization(phone.PhoneId, org.OrganizationId);
            link.DeleteDate = closed;
            repo.UpdatePhoneOrganization(link);
            await unit.SaveChanges();
        }
        return unit;
    }

    public void Dispose()
    {
        unit?.Dispose();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        File.Delete(path);
    }

    int Count(string query) => unit.SearchRepository.GetSearchItemsCount(query);

    [Fact]
    public async Task AddLinkCloseThenSearchOwnerHistoryAndVersion()
    {
        // One number with a closed earlier owner and a current one. The query needs both words,
        // matching the number's digits and the current name.
        var db = await Db(("+375171234567", "CAFE LENINA", "ул. Ленина, 1", new DateTime(2024, 5, 1)),
                          ("+375171234567", "BOOKS CENTRE", "пр. Независимости, 5", null));
        // The version row is inserted with raw SQL inside a transaction and committed, and
        // GetLastVersion reads it back below.
        using (var transaction = db.PhoneRepository.StartTransaction())
        {
            db.PhoneRepository.RunSqlScript("INSERT INTO DataVersions (VersionId) VALUES (7)");
            transaction.Commit();
        }
        var search = db.SearchRepository;
        var found = search.SearchPhoneOrganizations("375 books", 0, 10).Single();
        Assert.Equal(("+375171234567", "BOOKS CENTRE"), (found.PhoneNumber, found.OrganizationName));
        Assert.Equal(1, Count("375 books"));
        Assert.Equal("BOOKS CENTRE", search.GetOrganizationNameByNumber("+375171234567"));
        Assert.Equal("BOOKS CENTRE", await search.GetOrganizationNameByNumberAsync("+375171234567"));
        var past = search.GetPhoneNumberHistory("+375171234567").Single();
        Assert.Equal(("CAFE LENINA", new DateTime(2024, 5, 1)), (past.OrganizationName, past.DeleteDate));
        Assert.Equal("+375171234567", search.GetOrganizationHistory("CAFE LENINA").Single().PhoneNumber);
        Assert.Equal(7, db.DataVersionRepository.GetLastVersion().VersionId);
    }

    [Fact]
    public async Task Search_NeedsEveryWord_SkipsBlanks_NamesUpperAddressesTitleCased()
    {
        await Db(("111", "CAFE LENINA", "ул. Ленина, 1", null), ("222", "CAFE MIRA", "пр. Мира, 2", null));
        // Every word must match: cafe hits both rows, adding мира narrows to one, extra spaces are
        // ignored, and a word matching nothing gives zero.
        Assert.Equal(2, Count("cafe"));
        Assert.Equal(1, Count("cafe мира"));
        Assert.Equal(1, Count("  cafe   мира "));
        Assert.Equal(0, Count("cafe 333"));
        Assert.Equal(1, Count("lenina"));
        // Matching ignores case: lowercase lenina finds the uppercase name, and ленина finds the
        // row through its Cyrillic address with its capital letter.
        Assert.Equal("CAFE LENINA", unit.SearchRepository.SearchPhoneOrganizations("ленина", 0, 10).Single().OrganizationName);
    }

    [Fact]
    public async Task ClosedLinks_LeftOutOfSearchAndOwner_InHistoryNewestDeletionFirst()
    {
        // Number 111 has two closed owners and one open, while 222 has only a closed link to OLD.
        // Every address with старая belongs to a closed link, so that search finds nothing.
        await Db(("111", "OLD", "ул. Старая", new DateTime(2020, 1, 1)), ("111", "NEWER", "ул. Старая", new DateTime(2023, 1, 1)),
                 ("111", "NOW", "ул. Новая", null), ("222", "OLD", "ул. Старая", new DateTime(2022, 1, 1)));
        var search = unit.SearchRepository;
        Assert.Equal(0, Count("старая"));
        Assert.Equal("NOW", search.SearchPhoneOrganizations("111", 0, 10).Single().OrganizationName);
        Assert.Equal("NOW", search.GetOrganizationNameByNumber("111"));
        Assert.Null(await search.GetOrganizationNameByNumberAsync("222"));
        // History holds only closed links, newest DeleteDate first: NEWER was closed after OLD,
        // and for OLD, 222's later closing puts it before 111.
        Assert.Equal(new[] { "NEWER", "OLD" }, search.GetPhoneNumberHistory("111").Select(x => x.OrganizationName));
        Assert.Equal(new[] { "222", "111" }, search.GetOrganizationHistory("OLD").Select(x => x.PhoneNumber));
        Assert.True(search.HasPhoneNumberHistory("111") && search.HasOrganizationHistory("OLD"));
        // NOW has only an open link, so it has no organization history.
        Assert.False(search.HasOrganizationHistory("NOW"));
    }

    [Fact]
    public async Task SearchPages_DoNotOverlap_AndCoverTheCount()
    {
        // Eleven numbers, 510 to 520, all containing 5. Names are SHOP when i is a multiple of 3
        // and CAFE plus i mod 4 otherwise, for example 12 gives SHOP and 13 gives CAFE 1. Names
        // therefore repeat, and paging must still neither split nor repeat rows.
        await Db(Enumerable.Range(10, 11).Select(i => ($"5{i}", i % 3 == 0 ? "SHOP" : $"CAFE {i % 4}", "ул. Мира", (DateTime?)null)).ToArray());
        // Four pages of three start at offsets 0, 3, 6 and 9; the last page holds two, for 11 rows
        // in all.
        var rows = Enumerable.Range(0, 4).SelectMany(p => unit.SearchRepository.SearchPhoneOrganizations("5", p * 3, 3)).ToList();
        Assert.Equal(11, Count("5"));
        Assert.Equal(11, rows.Select(x => x.PhoneNumber + x.OrganizationName).Distinct().Count());
        Assert.Equal(11, rows.Count);
        // Across the pages, organization names come out in ordinal order.
        Assert.Equal(rows.Select(x => x.OrganizationName).Order(StringComparer.Ordinal), rows.Select(x => x.OrganizationName));
    }

    [Fact]
    public async Task LastVersion_IsTheHighestOrNull()
    {
        // With no links, the versions table is empty and GetLastVersion gives null.
        var db = await Db();
        Assert.Null(db.DataVersionRepository.GetLastVersion());
        // The versions are inserted out of order, and the highest one wins, not the last one
        // inserted.
        db.PhoneRepository.RunSqlScript("INSERT INTO DataVersions (VersionId) VALUES (2), (9), (4)");
        Assert.Equal(9, db.DataVersionRepository.GetLastVersion().VersionId);
    }
}
