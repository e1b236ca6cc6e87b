// GameData.cpp - reads the card and country tables (StreamingAssets/Lua/cards.tsv, countries.tsv,
// shared with the C# side) from the data folder given to Initialize, once.
#include "GameEngine.h"
#include "Game.h"

#include <cstdlib>
#include <fstream>
#include <sstream>

namespace Engine
{

Data g_data;

uint32_t RegionMask(int region)
{
	static const uint32_t masks[REG_COUNT] = { 0, R_WEUROPE | R_EEUROPE, R_ASIA, R_MIDEAST, R_AFRICA, R_CAMERICA, R_SAMERICA, R_SEASIA };
	return (region > 0 && region < REG_COUNT) ? masks[region] : 0;
}

static std::vector<std::vector<std::string>> ReadTable(const std::string& file)
{
	std::vector<std::vector<std::string>> rows;
	std::ifstream in(TwilightDataPath() + "/" + file);
	std::string line;
	std::getline(in, line);		// header
	while (std::getline(in, line))
	{
		if (!line.empty() && line.back() == '\r')
		{
			line.pop_back();
		}
		std::vector<std::string> cells;
		std::stringstream ss(line);
		std::string cell;
		while (std::getline(ss, cell, '\t'))
		{
			cells.push_back(cell);
		}
		if (cells.size() >= 8)
		{
			rows.push_back(cells);
		}
	}
	return rows;
}

static std::vector<std::string> Split(const std::string& s)
{
	std::vector<std::string> parts;
	std::stringstream ss(s);
	std::string part;
	while (std::getline(ss, part, ','))
	{
		parts.push_back(part);
	}
	return parts;
}

bool LoadData()
{
	if (!g_data.cards.empty())
	{
		return true;
	}
	static const char* regionNames[] = { "WESTERN_EUROPE", "EASTERN_EUROPE", "MIDDLE_EAST", "ASIA", "SOUTHEAST_ASIA", "AFRICA", "CENTRAL_AMERICA", "SOUTH_AMERICA" };
	static const char* scoringNames[REG_COUNT] = { "", "Europe", "Asia", "Middle East", "Africa", "Central America", "South America", "Southeast Asia" };

	Data data;
	const auto countryRows = ReadTable("countries.tsv");
	for (const auto& row : countryRows)
	{
		int id = std::atoi(row[0].c_str());
		if (id <= 0 || id >= kMaxCountries)
		{
			continue;
		}
		if ((int)data.countries.size() <= id)
		{
			data.countries.resize(id + 1);
		}
		CountryDef& c = data.countries[id];
		c.key = row[1];
		c.name = row[2];
		for (const std::string& r : Split(row[4]))
		{
			for (int bit = 0; bit < 8; ++bit)
			{
				c.regions |= (r == regionNames[bit]) ? (1u << bit) : 0u;
			}
		}
		c.stability = std::atoi(row[5].c_str());
		c.battleground = std::atoi(row[6].c_str()) != 0;
		if (c.key == "CHINA")
		{
			data.chinaCountry = id;
		}
	}
	for (const auto& row : countryRows)
	{
		int id = std::atoi(row[0].c_str());
		if (id <= 0 || id >= (int)data.countries.size() || row.size() < 10)
		{
			continue;
		}
		for (const std::string& key : Split(row[9]))
		{
			for (int other = 1; other < (int)data.countries.size(); ++other)
			{
				if (data.countries[other].key == key)
				{
					data.countries[id].adjacent.push_back(other);
				}
			}
		}
	}

	for (const auto& row : ReadTable("cards.tsv"))
	{
		int index = std::atoi(row[0].c_str());
		if (index <= 0 || index >= kMaxCards)
		{
			continue;
		}
		if ((int)data.cards.size() <= index)
		{
			data.cards.resize(index + 1);
		}
		CardDef& c = data.cards[index];
		c.name = row[1];
		c.starred = !c.name.empty() && c.name.back() == '*';
		if (c.starred)
		{
			c.name.pop_back();
		}
		c.ops = std::atoi(row[3].c_str());
		c.faction = std::atoi(row[4].c_str());
		c.period = std::atoi(row[5].c_str());
		c.type = std::atoi(row[6].c_str());
		c.set = std::atoi(row[7].c_str());
		for (int r = 1; r < REG_COUNT && c.type == 1; ++r)
		{
			if (c.name == std::string(scoringNames[r]) + " Scoring")
			{
				c.region = r;
				data.scoringCard[r] = index;
			}
		}
		if (c.name == "The China Card")
		{
			data.chinaCard = index;
		}
	}
	if (data.cards.empty() || data.countries.empty())
	{
		return false;
	}
	g_data = data;
	return true;
}

}	// namespace Engine
