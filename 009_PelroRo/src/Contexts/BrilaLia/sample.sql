-- Sample rows for a local run of the program as club 43013 (017_Start/appsettings.json):
-- the club's station for the KüstenCard programme.
INSERT INTO "Station" ("StationId", "ClubId", "ClubLabel", "Acceptance", "ActiveYears", "Active",
                       "Sold0", "Sold1", "Sold2", "Access0", "Access1", "Access2", "Mandant", "NinerRounds")
VALUES (1, 43013, 'Golfpark Musterfeld', '23701002', '2026', 1, 0, 0, 0, 0, 0, 0, 'KüstenCard', true);
