-- Sample rows for a local run of the program as club 43013 (Start/appsettings.json):
-- the club's label (SubDataService.GetStationLabel) and one station per programme it offers
-- (DataService.GetStation matches ClubId and Acceptance as text), the programmes being those of
-- Golfverwaltung sample.sql and the seed's GolfCustomer: KüstenCard and GardeVex.
INSERT INTO "Club" ("RepId", "ClubLabel", "ClubId")
VALUES (NULL, 'Golfpark Musterfeld', 43013);

INSERT INTO "Station" ("StationId", "ClubId", "ClubLabel", "Acceptance", "ActiveYears", "Active",
                       "Sold0", "Sold1", "Sold2", "Access0", "Access1", "Access2", "Mandant", "NinerRounds")
VALUES (1, 43013, 'Golfpark Musterfeld', '23701002', '2026', 1, 0, 0, 0, 0, 0, 0, 'KüstenCard', true),
       (2, 43013, 'Golfpark Musterfeld', '43636301', '2026', 1, 0, 0, 0, 0, 0, 0, 'GardeVex Card', true);
