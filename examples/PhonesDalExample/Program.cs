// The directory library's example: run with the path of a new database file.
using System;
using System.IO;
using PhonesDAL;
using PhonesDAL.Models;

// Exactly one argument is required; misuse exits with code 1.
if (args.Length != 1) { Console.Error.WriteLine("usage: PhonesDalExample <new database path>"); return 1; }
// EnsureCreated creates the schema only for a database that does not exist yet, so an existing
// file would be used as it is.
if (File.Exists(args[0])) { Console.Error.WriteLine($"{args[0]} exists; give a new path"); return 1; }

var context = new PhonesContext(args[0]);
context.Database.EnsureCreated();
using var unit = new UnitOfWork(context);
var phones = unit.PhoneRepository;

// Two organizations and one phone, then the phone linked to both, in one transaction.
using (var transaction = phones.StartTransaction())
{
    phones.AddOrganization(new Organization { PlaceId = "p1", Name = "CAFE LENINA", FormattedAddress = "ул. Ленина, 1, Минск" });
    phones.AddOrganization(new Organization { PlaceId = "p2", Name = "BOOKS CENTRE", FormattedAddress = "пр. Независимости, 5, Минск" });
    phones.AddPhone(new Phone { PhoneNumber = "+375171234567" });
    // Saved first so that GetPhone and GetOrganization can find the rows and give the ids the
    // links need.
    await unit.SaveChanges();
    var phone = await phones.GetPhone("+375171234567");
    phones.AddPhoneOrganization(phone.PhoneId, (await phones.GetOrganization("p1")).OrganizationId);
    phones.AddPhoneOrganization(phone.PhoneId, (await phones.GetOrganization("p2")).OrganizationId);
    await unit.SaveChanges();
    // Both saves are part of the transaction; disposing it without Commit would roll them back.
    transaction.Commit();
}

// The café gives the number up: its link is closed, not removed.
var number = await phones.GetPhone("+375171234567");
var link = await phones.GetPhoneOrganization(number.PhoneId, (await phones.GetOrganization("p1")).OrganizationId);
// The link is kept with a DeleteDate, so it appears in the histories printed below.
link.DeleteDate = new DateTime(2024, 5, 1);
phones.UpdatePhoneOrganization(link);
// Raw SQL records data version 1, which GetLastVersion reads at the end.
phones.RunSqlScript("INSERT INTO DataVersions (VersionId) VALUES (1)");
await unit.SaveChanges();

var search = unit.SearchRepository;
// The queries try a fragment of digits, two words separated by two spaces, and a lowercase word
// that appears capitalized in an address, so the output shows how the search treats each.
foreach (var query in new[] { "375", "books  минск", "ленина" })
{
    Console.WriteLine($"search \"{query}\": {search.GetSearchItemsCount(query)} found");
    // Offset 0 and page size 10, the same paging the search page uses with its own page size.
    foreach (var row in search.SearchPhoneOrganizations(query, 0, 10))
        Console.WriteLine($"  {row.PhoneNumber}  {row.OrganizationName}, {row.FormattedAddress}");
}
Console.WriteLine($"owner now: {search.GetOrganizationNameByNumber("+375171234567")}");
Console.WriteLine($"owner now (async): {await search.GetOrganizationNameByNumberAsync("+375171234567")}");
foreach (var row in search.GetPhoneNumberHistory("+375171234567"))
    Console.WriteLine($"number history: {row.OrganizationName} until {row.DeleteDate:yyyy-MM-dd}");
foreach (var row in search.GetOrganizationHistory("CAFE LENINA"))
    Console.WriteLine($"CAFE LENINA history: {row.PhoneNumber} until {row.DeleteDate:yyyy-MM-dd}");
// The null-conditional prints nothing when no version row exists.
Console.WriteLine($"data version: {unit.DataVersionRepository.GetLastVersion()?.VersionId}");
return 0;
